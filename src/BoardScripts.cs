/*
 * Closes this board and plays the change sound.
 */
using UnityEngine;

public class BoardScripts : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    public void Hide()
    {
        SoundScripts.Sound.PlayChange();
        gameObject.SetActive(false);
    }
    
}
