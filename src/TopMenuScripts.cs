/*
 * Shows exactly one title object for the chosen TopMenuType. All titles are hidden first, then the
 * matching one is shown.
 */
using UnityEngine;

public class TopMenuScripts : MonoBehaviour {

	public GameObject titleCharacter;
	public GameObject titleDev;
	public GameObject titleShop;
	public GameObject titleAchiv;
	public GameObject titleConfig;

	// Use this for initialization
	void Start () {
	
	}


	public void ShowTopMenu(TopMenuType top){

		titleConfig.SetActive (false);
		titleAchiv.SetActive (false);
		titleShop.SetActive (false);
		titleDev.SetActive (false);
		titleCharacter.SetActive (false);


		switch (top) {
		case TopMenuType.Character:
				titleCharacter.SetActive (true);
				break;
			case TopMenuType.Dev:
				titleDev.SetActive (true);
				break;
		case TopMenuType.Shop:
				titleShop.SetActive (true);
				break;
		case TopMenuType.Achivement:
				titleAchiv.SetActive (true);
				break;
		// Any value without its own case, including one for the config screen, shows titleConfig.
		default:
				titleConfig.SetActive (true);
				break;
								
				}

	}
}
