/*
 * Each frame, hides the test child whenever this object's world y leaves the band between
 * GameManager's posTop and posBot markers, and shows it otherwise.
 */
using UnityEngine;

public class ItemScrollControl : MonoBehaviour {
    public GameObject test;

	void Start () {
	
	}
	
	void Update () {
        if (gameObject.transform.position.y > GameManager.staticScripts.posTop.position.y || 
            gameObject.transform.position.y < GameManager.staticScripts.posBot.position.y)
        {
            test.SetActive(false);
        }
        else
        {
            test.SetActive(true);
        }
	}
}
