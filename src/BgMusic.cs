/*
 * Keeps one background-music player alive across scenes. The first instance becomes the static
 * Sound, and any later copy destroys itself. The volume is saved in PlayerPrefs under "BgVolume"
 * and steps through four levels. UseSkill switches between the skill clip and the default clip.
 */
using UnityEngine;

public class BgMusic : MonoBehaviour {
    public static BgMusic Sound;
    static bool IsCreate = false;
    static AudioSource _source;
    bool _onSound;
    public bool OnSound;

    public AudioClip AuUseSkill;
    public AudioClip AuDefault;

    float[] _volume = {1f,0.5f,0.25f,0f };

	// Use this for initialization
	void Start () {
	    // IsCreate is static, so a copy that comes back when a scene reloads is removed and the
	    // running player keeps going.
	    if(IsCreate)
	    {
	        Destroy(gameObject);
	    }
	    else
	    {
	        _source = gameObject.GetComponent<AudioSource>();
            OnSound = true;
            _onSound = true;
	        Sound = this;
	        DontDestroyOnLoad(gameObject);
	        IsCreate = true;
            if (PlayerPrefs.HasKey("BgVolume"))
            {
                float tmp = PlayerPrefs.GetFloat("BgVolume");
                _source.volume = tmp;
            }
            else {
                _source.volume = 0.5f;
            }
            // Music starts only when the saved volume is above zero.
            if (_source.volume > 0)
            {
                _source.Play();
            }
	    }
	}

    public void UseSkill(bool b) {
        if (b) {

            // The clip is restarted only when it actually changes, so repeated calls don't rewind
            // the music.
            if (_source.clip != AuUseSkill)
            {
                _source.clip = AuUseSkill;
                _source.Play();
            }
        }
        else {
            if (_source.clip != AuDefault)
            {
                _source.clip = AuDefault;
                _source.Play();
            }
        }
    }

    public void OffMusicBg(bool off) {
        if (off)
        {
            _source.Pause();
        }
        else
        {
            _source.Play();
        }
    }
    /// <summary>
    /// Cycles the volume 1 → 0.5 → 0.25 → 0 → 1 and saves it. The match uses exact float equality,
    /// so a volume outside this table changes nothing and returns 0.
    /// </summary>
    public float ChangeVolume()
    {
        for (int i = 0; i < _volume.Length; i++) {
            if (_source.volume == _volume[i])
            {
                i = i + 1;
                if (i >= _volume.Length) {
                    i = 0;
                }
                _source.volume = _volume[i];
                if (!_source.isPlaying) {
                    _source.Play();
                }
                PlayerPrefs.SetFloat("BgVolume",_volume[i]);
                return _volume[i];
            }
        }
        return 0f;
    }
}
