/*
 * Popup whose message is set by SetText and which hides its own GameObject two seconds after each
 * activation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AlertScripts : MonoBehaviour {
	public Text txt;
	// Use this for initialization
	void Start () {
	
	}

	void OnEnable(){
		StartCoroutine(DisablePopup());
	}

	IEnumerator DisablePopup(){
		yield return new WaitForSeconds(2f);
		gameObject.SetActive(false);
	}

	public void SetText(string txtAlert){
		txt.text = txtAlert;
	}
}
