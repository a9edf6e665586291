/*
 * Shows an on-screen banner for one of four hero skills. The first Active call while inactive
 * records typeSkill (1 auto, 2 power-up, 3 critical, 4 multiple) and enables the object. Update
 * then slides the object toward the world origin at 60 units per second, shows the matching child
 * on arrival and starts a TimeShow countdown. Calls made while already active show their own child
 * at once and restart the countdown. When the time runs out, everything is hidden and the object
 * moves 12 units along x, so the next slide starts from there.
 */
using UnityEngine;

public class SkillHeroControl : MonoBehaviour {
	bool _isActive;
	bool _start;
	public float TimeShow;
	float _currentTime;

	public GameObject bg;
	public GameObject autoDig;
	public GameObject criticalDig;
	public GameObject multiDig;
	public GameObject powerUpDig;

	bool _start1;
	int typeSkill;

	// Use this for initialization
	void Start () {
		_start1 = false;
		autoDig.SetActive (false);
		criticalDig.SetActive (false);
		multiDig.SetActive (false);
		powerUpDig.SetActive (false);
	}

	public void ActiveAutoDig(){

		// Only the first skill goes through the slide-in; later ones show their child immediately.
		if (!_isActive) {


			_isActive = true;
			_start = true;
			typeSkill = 1;
			gameObject.SetActive (true);
		} else {
			autoDig.SetActive (true);
		}

		// Resetting here lets any newly activated skill extend the display to a full TimeShow.
		_currentTime = 0f;



	}

	public void ActivePowerUp(){
		
		if (!_isActive) {
			
			
			_isActive = true;
			_start = true;
			typeSkill = 2;
			gameObject.SetActive (true);
		} else {
			powerUpDig.SetActive (true);
		}
		
		_currentTime = 0f;
		
		
		
	}

	public void ActiveCritical(){

		
		if (!_isActive) {
			
			
			_isActive = true;
			_start = true;
			typeSkill = 3;
			gameObject.SetActive (true);
		} else {
			criticalDig.SetActive (true);
		}
		
		_currentTime = 0f;



	}

	public void ActiveMultiple(){
		
		
		if (!_isActive) {
			
			
			
			_isActive = true;
			_start = true;
			typeSkill = 4;
			gameObject.SetActive (true);

		} else {
			multiDig.SetActive (true);
		}
		
		_currentTime = 0f;
		
		
		
	}

	// Update is called once per frame
	void Update () {
	
		if (_start) {
			transform.position = Vector3.MoveTowards(transform.position, Vector3.zero, 60 * Time.deltaTime );
			
			// An exact comparison works here because MoveTowards lands exactly on the target once
			// the remaining distance is within one step.
			if(transform.position == Vector3.zero)
			{
				_start = false;
				_start1 = true;

				switch(typeSkill){
				case 1:
						autoDig.SetActive (true);
					break;
				case 2:
						powerUpDig.SetActive (true);
					break;
				case 3:
						criticalDig.SetActive (true);
					break;
				case 4:
						multiDig.SetActive (true);
					break;
				}


			}
			
		}



		if(_start1){
		_currentTime += Time.deltaTime;
		
		if(_currentTime >= TimeShow){
				_isActive = false;
					// This runs at the origin, so the object is parked at x = 12 for the next
					// slide-in.
					gameObject.transform.position += new Vector3(12f, 0,0);
					gameObject.SetActive(false);
				autoDig.SetActive (false);
				criticalDig.SetActive (false);
				multiDig.SetActive (false);
				powerUpDig.SetActive (false);
					_start1 = false;
		}

		}

	}
}
