/*
 * Shows a tutorial's text pages in a pop-up and then hands control back to TutorialScripts. Each
 * ShowTutorialN fills lstIdText with text keys, shows the first page through ChangeLang.GetCommon
 * and opens the text panel. Update moves to the next page on each left click. After the last page
 * it calls TutorialScripts.ShowTapIcon with the tutorial's id. Tutorial 1 then waits here for one
 * more click, which makes the hero dig and completes it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TutorialPopUpScript : MonoBehaviour
{
    public Text txt;
    public GameObject pPush;
    public GameObject pTutorial1;
    public GameObject tapIcon;

    /// <summary>
    /// Index into lstIdText of the page on screen; numText below is the page count.
    /// </summary>
    private int idtext;
    private int numText;
    private List<string> lstIdText = new List<string>();
    /// <summary>
    /// True while pages are being clicked through, and cleared once the last page hands off.
    /// </summary>
    private bool _isShow;
    /// <summary>
    /// Tutorial number last shown. It is set to -1 once tutorial 1 is completed here, so that
    /// completion click fires only once.
    /// </summary>
    int id;
    void Start()
    {

    }
    public void ShowTutorial1()
    {
        _isShow = true;
        id = 1;
        idtext = 0;
        lstIdText = new List<string>();
        lstIdText.Add("1011");
        numText = 1;
        txt.text = ChangeLang.GetCommon("1011");
        tapIcon.SetActive(false);
        this.gameObject.SetActive(true);
        pTutorial1.SetActive(true);
        pPush.SetActive(false);

    }
    public void ShowTutorial2()
    {
        _isShow = true;
        id = 2;
        idtext = 0;
        lstIdText = new List<string>();
        lstIdText.Add("1021");
        lstIdText.Add("1022");
        numText = 2;
        txt.text = ChangeLang.GetCommon("1021");
        tapIcon.SetActive(false);
        this.gameObject.SetActive(true);
        pTutorial1.SetActive(true);
        pPush.SetActive(false);
    }
    public void ShowTutorial3()
    {
        _isShow = true;
        id = 3;
        idtext = 0;
        lstIdText = new List<string>();
        lstIdText.Add("1031");
        lstIdText.Add("1032");
        numText = 2;
        txt.text = ChangeLang.GetCommon("1031");
        tapIcon.SetActive(false);
        this.gameObject.SetActive(true);

        pTutorial1.SetActive(true);
        pPush.SetActive(false);
    }
    public void ShowTutorial4()
    {
        Debug.Log("show tutorial 4");
        _isShow = true;
        id = 4;
        idtext = 0;
        lstIdText = new List<string>();
        lstIdText.Add("1041");
        lstIdText.Add("1042");
        numText = 2;
        txt.text = ChangeLang.GetCommon("1041");
        this.gameObject.SetActive(true);
        pTutorial1.SetActive(true);
        pPush.SetActive(false);
    }
    public void ShowTutorial5()
    {
        _isShow = true;
        id = 5;
        idtext = 0;
        lstIdText = new List<string>();
        lstIdText.Add("1051");
        lstIdText.Add("1052");
        numText = 2;
        txt.text = ChangeLang.GetCommon("1051");
        this.gameObject.SetActive(true);
        pTutorial1.SetActive(true);
        pPush.SetActive(false);
    }
    public void ShowTutorial6()
    {
        // Leaves _isShow, idtext and the page list as they are, and shows pPush in place of the
        // text panel.
        id = 6;
        this.gameObject.SetActive(true);
        pTutorial1.SetActive(false);
        pPush.SetActive(true);
    }
    public void ShowTutorial9()
    {
        _isShow = true;
        id = 9;
        idtext = 0;
        lstIdText = new List<string>();
        lstIdText.Add("1091");
        lstIdText.Add("1092");
        numText = 2;
        txt.text = ChangeLang.GetCommon("1091");
        this.gameObject.SetActive(true);
        pTutorial1.SetActive(true);
        pPush.SetActive(false);
    }
	void Update ()
    {
        // This check runs before the page block. So the click that ends tutorial 1's pages only
        // clears _isShow, and a later click is needed to run the dig and CompleteTutorial(1).
        if (id == 1 && _isShow == false)
        {
            Debug.Log("wait tap tutorial 1");

            if (Input.GetMouseButtonDown(0))
            {
                id = -1;
                HeroScripts.staticScripts.DigTutorial();
                TutorialScripts.staticScript.CompleteTutorial(1);
            }
        }
        Debug.Log(_isShow);

        if (_isShow)
        {
            if (Input.GetMouseButtonDown(0))
            {
                idtext++;
                // Tutorial 2 has two pages: the first click sets idtext to 1 and shows key "1022",
                // and the second sets it to 2 and hands off. Tutorial 1 hands off on the first
                // click.
                if (idtext >= numText)
                {
                    TutorialScripts.staticScript.ShowTapIcon(id);
                    _isShow = false;
                    
                }

                else
                {
                    txt.text = ChangeLang.GetCommon(lstIdText[idtext]);
                }
            }
        }
	}
}
