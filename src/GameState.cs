/*
 * Lets Escape close the topmost UI layer: it does nothing while a blocking popup or the tutorial
 * is open, otherwise it closes the first open popup in lst, and it quits the app when nothing is
 * open.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameState : MonoBehaviour {
    public static GameState staticScripts;

    public GameObject pPopUp, pMain, Loading, pTutorial;
    public TutorialPopUpScript tutorial;
    public GameObject PMenu;
    /// <summary>
    /// Popups that block Escape entirely while any of them is active.
    /// </summary>
    public List<GameObject> lst1 = new List<GameObject>();
    /// <summary>
    /// Closable popups, checked in list order; only the first active one is closed on each press.
    /// </summary>
    public List<GameObject> lst = new List<GameObject>();

    void Start () {
        staticScripts = this;
    }
	
    public void ShowLoading()
    {
        Loading.SetActive(true);
    }

    public void HideLoading()
    {
        Loading.SetActive(false);
    }

	// Update is called once per frame
	void Update () {
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            BackKeyPress();
        }
	}

    void BackKeyPress()
    {
        foreach (GameObject o in lst1 )
        {
            // popup root
            if (o.activeInHierarchy)
            {
                return;
            }
        }
        // tutorial
        if (pTutorial.activeInHierarchy)
        {
            return;
        }
        foreach (GameObject o in lst)
        {
            // popup root
            if (o.activeInHierarchy)
            {
                // The menu is closed through UIManager rather than deactivated directly.
                if (o == PMenu) {
                    UIManager.instance.Hide();
                } else {
                    SoundScripts.Sound.PlayChange();
                    o.SetActive (false);
                }
                return;
            }
        }

        Application.Quit();
    }
}
