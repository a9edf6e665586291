/*
 * Keeps the attached ScrollRect enabled only while this object is active, using the reference
 * Awake fetches before the first OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;
public class ScrollControl : MonoBehaviour {
 
	ScrollRect scroll;
 
	void Awake () {
		scroll = gameObject.GetComponent<ScrollRect>();
	}
 
	void OnEnable () {
		scroll.enabled = true;
	}
 
	void OnDisable () {
		scroll.enabled = false;
	}
}
