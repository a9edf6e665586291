/*
 * A persistent audio player that plays one-shot sound effects through one shared AudioSource. The
 * first instance to run Start keeps itself across scene loads and exposes itself as Sound; later
 * copies destroy themselves. Volume is saved in PlayerPrefs under "SoundVolume", defaults to 0.5,
 * and ChangeVolume steps it through a fixed list. Every Play method does nothing while effects are
 * switched off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class SoundScripts : MonoBehaviour
{

	public static SoundScripts Sound;


	static AudioSource _source;

	bool _onSound;

	public bool OnSound;

	public AudioClip DestroyBlock;
	public AudioClip AuChange;
	public AudioClip AuReturn;
	public AudioClip AuGetCoin;
	public AudioClip AuLvUpOk;
	public AudioClip AuLvUpNotOk;
	public AudioClip AuShowResulDev;
	public AudioClip AuDev;

	public List<AudioClip> lstDig = new List<AudioClip> ();
	public List<AudioClip> lstSkill = new List<AudioClip> ();
	public List<AudioClip> lstMemberDig = new List<AudioClip> ();

	/// <summary>
	/// A static flag, so it survives scene loads and marks the surviving instance.
	/// </summary>
	private static bool IsCreate = false;

	/// <summary>
	/// id1 holds the last member-dig clip index; starting at 100 leaves the first pick
	/// unrestricted.
	/// </summary>
	private int id = 100;
	private int id1 = 100;


	/// <summary>
	/// ChangeVolume cycles 1 → 0.5 → 0.25 → 0 → 1.
	/// </summary>
	float[] _volume = {1f, 0.5f, 0.25f, 0f};


	void Start ()
	{

		// Duplicates are destroyed before touching the shared _source or Sound.
		if (IsCreate) {
			Destroy(gameObject);
			return;
		}

		_source = gameObject.GetComponent<AudioSource>();
		OnSound = true;
		_onSound = true;

		Sound = this;

		DontDestroyOnLoad (transform.gameObject);
		IsCreate = true;


		if(PlayerPrefs.HasKey("SoundVolume")){
						float v = PlayerPrefs.GetFloat ("SoundVolume");
			_source.volume = v;
				}else{
			_source.volume = 0.5f;
		}


	}

	public float ChangeVolume(){
		for (int i = 0; i < _volume.Length; i++) {
			// A volume that is not in the list, such as 0.3, matches nothing; the method then
			// returns 0 and leaves the volume unchanged.
			if(_source.volume == _volume[i]){
				i += 1;
				
				if(i >= _volume.Length){
					i = 0;
				}

				_source.volume = _volume[i];

				PlayerPrefs.SetFloat("SoundVolume", _volume[i]);
				
				return _volume[i];
			}
		}

		return 0;
	}




	public void OnSoundEf (bool value)
	{
		_onSound = value;

		OnSound = _onSound;

	}

	public void PlayDestroyBlock ()
	{
		if (_onSound) {
			_source.PlayOneShot (DestroyBlock, 1f);
		}
	}


	public void PlayDig ()
	{
		if (_onSound) {

						_source.PlayOneShot (lstDig[0], 1f);
				}

	}

	public void PlaySkill (int skill)
	{
		if (_onSound) {
				_source.PlayOneShot (lstSkill[skill], 1f);

		}

	}

	public void PlayChange ()
	{
		if (_onSound) {
			_source.PlayOneShot (AuChange, 1f);
		}
		
		
	}

	public void PlayReturn ()
	{
		if (_onSound) {
			_source.PlayOneShot (AuReturn, 1f);
		}
		
		
	}

	public void PlayMemberDig ()
	{
		if (_onSound) {


			int i;
			
			// Redraws until the index differs from the previous one, so the same member clip never
			// plays twice in a row.
			do {
				i = UnityEngine.Random.Range (0, lstMemberDig.Count);
			} while (i == id1);
			
			id1 = i;
			_source.PlayOneShot (lstMemberDig[i], 1f);

		}


	}

	public void PlayGetCoin ()
	{
		if (_onSound) {
			_source.PlayOneShot (AuGetCoin, 1f);
		}


	}

	public void PlayLvUpOk ()
	{
		if (_onSound) {
			_source.PlayOneShot (AuLvUpOk, 1f);
		}


	}

	public void PlayLvUpNotOk ()
	{
		if (_onSound) {
			_source.PlayOneShot (AuLvUpNotOk, 1f);
		}


	}

	public void PlayShowResultDev ()
	{
		if (_onSound) {
			_source.PlayOneShot (AuShowResulDev, 1f);
		}
		
		
	}

	public void PlaySoundDev ()
	{
		if (_onSound) {
			_source.PlayOneShot (AuDev, 1f);
		}
		
		
	}


}
