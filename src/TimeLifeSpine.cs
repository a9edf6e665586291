/*
 * Hides a Spine effect after TimeLife seconds of active time and resets its skeleton. The timer is
 * zeroed first, so a reactivated object gets its full lifetime again.
 */
using UnityEngine;

public class TimeLifeSpine : MonoBehaviour {
	public float TimeLife = 0.5f;

	SkeletonAnimation skeleton;

	void Awake(){
		skeleton = gameObject.GetComponent<SkeletonAnimation>();
	}


	// Use this for initialization
	void Start () {
	
	}

	float time1;

	// Update is called once per frame
	void Update () {
		time1 += Time.deltaTime;

		if (time1 >= TimeLife) {
			time1 = 0f;

			gameObject.SetActive(false);
		
			skeleton.Reset();
		}

	}
}
