/*
 * Shows a rating of up to five stars by swapping each Image between starOn and starOff; a value of
 * 3 lights the first three. lstStar needs at least five images.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class StarScripts : MonoBehaviour
{
	public Sprite starOn;
	public Sprite starOff;
	
	public List<Image> lstStar = new List<Image> ();
	
	
	int valuestar = 5;


	void Start ()
	{
		
	}

	public int ValueStar {
		get {return valuestar;}
	}

	public void SetValueStar (int value)
	{
		for (int i = 0; i < 5; i++) {
			if (i < value) {
				lstStar [i].sprite = starOn;
			} else {
				lstStar [i].sprite = starOff;
			}
		}
		
		valuestar = value;
	}
}
