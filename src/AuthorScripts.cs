/*
 * Closes this panel and plays the change sound.
 */
using UnityEngine;

public class AuthorScripts : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    public void Hide() {
        SoundScripts.Sound.PlayChange();
        gameObject.SetActive(false);
    }
}
