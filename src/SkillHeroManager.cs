/*
 * Applies hero skill effects and runs one timed post skill. Skill ids "1" to "4" map to auto dig,
 * power-up, critical and multiple; the effects go to HeroScripts on the same object and to
 * CreateBox. OffSkill switches an effect off by applying the skill's MinValue through the same
 * setters. ActivePostSkill with a duration shows the icon and a countdown; Update decrements it
 * and switches the skill off at zero. ReturnGame and StopSkill reset every skill.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SkillHeroManager : MonoBehaviour {

	public List<SkillAutoDig> lstSkill;
	public GameObject SkillPos;
	public Image IconSkill;

	public static SkillHeroManager instance;


	public GameObject EffectSkill;

	HeroScripts hero;

	// Use this for initialization
	void Start () {
		// hero is read from this same GameObject, so HeroScripts must sit next to this component.
		hero = gameObject.GetComponent<HeroScripts>();
		instance = this;
	}


	public void ReturnGame(){
		if (_isPost) {
			SkillPos.SetActive (false);
			
			_isPost = false;

			if(skill != null){
				OffSkill(skill.SkillId, skill.MinValue);
				skill.OffPostSkill();
			}
			
		}

		// Every listed skill is reset to its MinValue, whether it is active or not.
		foreach (SkillAutoDig s in lstSkill) {
			OffSkill(s.SkillId, s.MinValue);
			s.ReturnGame();
		}
	}


	/// <summary>
	/// Applies an effect and plays its banner with no timer; unknown ids do nothing.
	/// </summary>
	public void ActivePostSkill(string id, float value){
		switch (id) {
		case "1":
			hero.AutoDig(value, true);

			EffectSkill.GetComponent<SkillHeroControl>().ActiveAutoDig();
			break;
		case "2":

			hero.SetPowerUpDigSkill(value);
			
			EffectSkill.GetComponent<SkillHeroControl>().ActivePowerUp();
			break;
		case "3":
			hero.SetCriticalDigSkill(value);

			EffectSkill.GetComponent<SkillHeroControl>().ActiveCritical();
			break;
		case "4":
			CreateBox.staticScripts.SetMultiple(value);

			EffectSkill.GetComponent<SkillHeroControl>().ActiveMultiple();
			break;
		default:
			break;
		}
	}

	public void OffSkill(string id, float value){
		switch (id) {
		case "1":
			hero.AutoDig(value, false);
			break;
		case "2":
			
			hero.SetPowerUpDigSkill(value);
			break;
		case "3":
			hero.SetCriticalDigSkill(value);
			break;
		case "4":
			CreateBox.staticScripts.SetMultiple(value);
			break;
		default:
			break;
		}
	}


	/// <summary>
	/// Returns false while any skill still reports TapActive, and true for an empty list.
	/// </summary>
	public bool IsAllEndEffect(){
		foreach(SkillAutoDig s in lstSkill){
			if(s.TapActive){
				return false;
			}
		}

		return true;
	}




	float currentTimePost;

		bool _isPost;



	// Update is called once per frame
	void Update () {
	
		if (_isPost) {
			

			
			currentTimePost -= Time.deltaTime;
			
			ShowTime ();




			// Ends the post skill once the countdown reaches zero, hiding its panel and restoring
			// the skill's MinValue.
			if(currentTimePost <= 0){


					SkillPos.SetActive (false);
					
					_isPost = false;

				OffSkill(skill.SkillId, skill.MinValue);
				skill.OffPostSkill();
				
			}
			
			
			
		}




	}

		SkillAutoDig skill;

	/// <summary>
	/// Applies the new effect and then switches off any post skill already running. It stores the
	/// new skill with its duration and shows the icon, name and first countdown text.
	/// </summary>
	public void ActivePostSkill(float currentimepost, SkillAutoDig skill1, float value){

		string a = skill1.SkillId;

		switch (a) {
		case "1":
			hero.AutoDig(value, true);
			break;
		case "2":
			
			hero.SetPowerUpDigSkill(value);
			break;
		case "3":
			hero.SetCriticalDigSkill(value);
			break;
		case "4":
			CreateBox.staticScripts.SetMultiple(value);
			break;
		default:
			break;
		}

		if (_isPost && skill != null) {
						skill.OffPostSkill ();
						OffSkill (skill.SkillId, skill.MinValue);
			
				}

		skill = skill1;
		currentTimePost = currentimepost;
		IconSkill.sprite = skill1.spriteNormal;
		skillNamePost = skill1.SkillName;
		SkillPos.SetActive (true);
		_isPost = true;
		ShowTime ();

	}




	public TMPro.TextMeshProUGUI txtSkillPost;
	string skillNamePost;

	void ShowTime(){
		// Shows whole seconds as mm:ss: 125.7 floors to 125, giving 125 / 60 = 2 and 125 % 60 = 5,
		// so the text is "02:05".
		int currentTime = int.Parse (Mathf.Floor (currentTimePost).ToString ());
		float f = currentTime / 60;
		float f1 = currentTime % 60;
		
		string timeText = string.Format("{0:00}:{1:00}", f, f1);
		
		txtSkillPost.text = timeText;
	}

	public void CalSkillHero(int Level){
		foreach(SkillAutoDig s in lstSkill){
			// A positive value for this level and skill id enables the skill with that value;
			// otherwise the skill falls back to MinValue and is hidden.
			if(GameManager.staticScripts.GetSkillValueHero(Level, int.Parse(s.SkillId)) > 0f){
				s.gameObject.SetActive(true);
				s.SkillValue = GameManager.staticScripts.GetSkillValueHero(Level, int.Parse(s.SkillId));
			}else{
				s.SkillValue = s.MinValue;
				s.gameObject.SetActive(false);
			}
		}
	}

	public void GetTimeStart(double time){
		foreach(SkillAutoDig s in lstSkill){
			s.GetTimeStart(time);
		}
	}


	public SkillAutoDig GetSkillPost(){
		SkillAutoDig skill = null;
		bool ischeck = true;
		// Returns null when every skill is busy, so the random search below always has a free
		// skill to find.
		for (int pos1 = 0; pos1 < lstSkill.Count; pos1++) {
			if (!lstSkill [pos1].IsBusy()) {
					ischeck = false;
					break;
				}
		}
		if (ischeck) {
			return null;
		}

			while (true) {
				// Indexes 0 to 3 are drawn, with anything of 4 or more clamped to 3, so lstSkill
				// needs at least four entries.
				int pos2 = Common.RandomInt (0, 4);

				if (pos2 >= 4) {
					pos2 = 3;
				}

				if (!lstSkill [pos2].IsBusy ()) {
					skill = lstSkill [pos2];
					break;
				}
			}

		return skill;
	}

	public void StopSkill(){
		foreach(SkillAutoDig sk in lstSkill){
			sk.OffSkill();
			sk.OffPostSkill();
			sk.StopSkill();
		}
	}



}
