/*
 * Runs a chain of one-time tutorials whose completion is stored as PlayerPrefs keys and loaded
 * into flags in Awake. Each TutorialN checks its flag, its prerequisite and the shared _isShow
 * guard, dims the screen with a background image and opens PopUpTutorial. When the pop-up's pages
 * end, it calls ShowTapIcon(id), which points the tap icon at the control to press and reorders
 * siblings so that control draws above the dim image. CompleteTutorial(id) then hides the icon and
 * backgrounds, sets the flag and writes the key. _idtutorial tells TutorialLvUp which tutorial is
 * active.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialScripts : MonoBehaviour {
    public GameObject pTutorial;

    public GameObject BtMenu;
    public GameObject BtShop;
    public GameObject BtArtifact;
    public GameObject BtOption;
    public GameObject BtAchivement;
    public GameObject BtShop1;
    public GameObject BtArtifact1;
    public GameObject BtOption1;
    public GameObject BtAchivement1;
    public GameObject TapIcon;
    public GameObject BtLvUp;
    public GameObject BtHire;
    public GameObject BtPost;
    public GameObject BtHarvest;
    public GameObject BtReturn;

    public GameObject ImgBgButton;
    public GameObject ImgBgUnderMenu;
    public GameObject ImgBgTopMenu;

    public GameObject Menu;
    public TutorialPopUpScript PopUpTutorial;
    /// <summary>
    /// Assigned in Start, not Awake, so other scripts' Awake methods can't use it yet. The pop-up
    /// calls back through it.
    /// </summary>
    public static TutorialScripts staticScript;
    public UIManager uimanager;

    /// <summary>
    /// Number of the tutorial in progress, or -1 after HideTapIcon. Only TutorialLvUp reads it.
    /// </summary>
    int _idtutorial;
    /// <summary>
    /// Set when a tutorial opens and cleared by HideTapIcon. The TutorialN methods open nothing
    /// while it is set, except that Tutorial2 clears it to replay tutorial 1.
    /// </summary>
    bool _isShow;
    bool _isComplete1;
    bool _isComplete2;
    bool _isComplete3;
    bool _isComplete4;
    bool _isComplete5;
    bool _isComplete9;

    void Awake()
    {
        // Only the presence of each key counts; the stored value is ignored.
        if (PlayerPrefs.HasKey(Common.KeyTutorial9))
        {
            _isComplete9 = true;
        }
        else
        {
            _isComplete9 = false;
        }
        if (PlayerPrefs.HasKey(Common.KeyTutorial2))
        {
            _isComplete2 = true;
        }
        else
        {
            _isComplete2 = false;
        }
        if (PlayerPrefs.HasKey(Common.KeyTutorial3))
        {
            _isComplete3 = true;
        }
        else
        {
            _isComplete3 = false;
        }
        if (PlayerPrefs.HasKey(Common.KeyTutorial4))
        {
            _isComplete4 = true;
        }
        else
        {
            _isComplete4 = false;
        }
        if (PlayerPrefs.HasKey(Common.KeyTutorial5))
        {
            _isComplete5 = true;
        }
        else
        {
            _isComplete5 = false;
        }
        if (PlayerPrefs.HasKey(Common.KeyTutorial1))
        {
            _isComplete1 = true;
        }
        else
        {
            _isComplete1 = false;
        }
        TapIcon.SetActive(false);
        _isShow = false;
    }
    void Start()
    {
        // Assigned before Tutorial1 so that the pop-up's later ShowTapIcon and CompleteTutorial
        // calls find this instance.
        staticScript = this;
        Tutorial1();
    }
    void ShowBgOfButton()
    {
        ImgBgButton.SetActive(true);
        ImgBgUnderMenu.SetActive(false);
        ImgBgTopMenu.SetActive(false);
        // Raises the dim image above the five tracked buttons, so none of them shows through it.
        SetIndexBt(ImgBgButton);
    }
    void ShowBgTopMenu()
    {
        ImgBgUnderMenu.SetActive(false);
        ImgBgButton.SetActive(false);
        ImgBgTopMenu.SetActive(true);
    }
    void ShowBgUnderMenu()
    {
        ImgBgUnderMenu.SetActive(true);
        ImgBgButton.SetActive(false);
        ImgBgTopMenu.SetActive(false);
    }
    public void Tutorial1()
    {
        if (_isComplete1 == false)
        {
            if (_isShow == false)
            {
                _isShow = true;
                _idtutorial = 1;
                ShowBgOfButton();
                PopUpTutorial.ShowTutorial1();
            }

        }
        // Runs whether or not tutorial 1 opens. The menu button stays hidden until tutorial 2 is
        // complete; ShowTapIconAtBtMenu turns it on when a tutorial points at it.
        BtMenu.SetActive(_isComplete2);
    }
    public void Tutorial2()
    {
        if (_isComplete2 == false)
        {
            if (_isComplete1)
            {
                if (_isShow == false)
                {
                    _isShow = true;
                    _idtutorial = 2;
                    // The first member item stays hidden for the length of tutorial 2 and is shown
                    // again in CompleteTutorial(2).
                    GameManager.staticScripts.lstItemMember[0].SetActive(false);
                    ShowBgOfButton();
                    PopUpTutorial.ShowTutorial2();

                }
            }
            else
            {
                // The guard is cleared first because Tutorial1 opens nothing while _isShow is set.
                _isShow = false;
                Tutorial1();
            }
        }
    }
    public void Tutorial3(bool b)
    {
        if (!_isComplete3)
        {
            if (_isComplete2)
            {
                // With b true, tutorial 3 opens, using the top-menu background if the menu is
                // open. With b false, HideTapIcon closes whatever tutorial UI is showing.
                if (b)
                {
                    if (!_isShow)
                    {
                        _isShow = true;
                        _idtutorial = 3;
                        if (Menu.activeInHierarchy)
                        {
                            ShowBgTopMenu();
                        }
                        else
                        {
                            ShowBgOfButton();
                        }

                        PopUpTutorial.ShowTutorial3();


                    }
                }
                else
                {
                    HideTapIcon();
                }
            }
            else
            {
                // Until tutorial 2 is complete, the request goes to HeroScripts.CheckTutorial
                // instead.
                HeroScripts.staticScripts.CheckTutorial();
            }
        }
 
    }
    public void Tutorial4()
    {
        if (_isComplete4 == false)
        {
            if (_isShow == false)
            {
                // An open menu is closed through uimanager.Hide before dimming. Tutorial 4 has no
                // prerequisite here.
                if (Menu.activeInHierarchy)
                {
                    uimanager.Hide();
                }
                _idtutorial = 4;
                _isShow = true;
                ShowBgOfButton();
                PopUpTutorial.ShowTutorial4();
            }
        }
    }

    public void Tutorial5()
    {
        if (_isComplete5 == false)
        {
            if (_isComplete4)
            {
                if (_isShow == false)
                {
                    if (Menu.activeInHierarchy)
                    {
                        uimanager.Hide();
                    }
                    _idtutorial = 5;
                    _isShow = true;
                    ShowBgOfButton();
                    PopUpTutorial.ShowTutorial5();
                }
            }
            else
            {
                // If tutorial 4 is not complete, tutorial 4 is opened instead of 5.
                Tutorial4();
            }

        }
    }
    public void Tutorial9()
    {
        // Tutorial 9 has no prerequisite; it needs only its own flag unset and no tutorial
        // showing.
        if (!_isComplete9 && !_isShow)
        {
            if (Menu.activeInHierarchy)
            {
                uimanager.Hide();
            }
            _idtutorial = 9;
            _isShow = true;
            ShowBgOfButton();
            PopUpTutorial.ShowTutorial9();
        }
    }
    public void ShowTapIcon(int id)
    {
        // Ids without a case, such as 6, do nothing here.
        switch (id)
        {
            case 1:
                ShowTapIconTutorial1();
                break;
            case 2:
                ShowTapIconTutorial2();
                break;
            case 3:
                ShowTapIconTutorial3();
                break;
            case 4:
                ShowTapIconTutorial4();
                break;
            case 5:
                ShowTapIconTutorial5();
                break;
            case 9:
                ShowTapIconTutorial9();
                break;

        }
    }
    void ShowTapIconTutorial1()
    {

        ImgBgButton.SetActive(true);
        // The icon goes to the world origin rather than to a button, and the dim image is kept on
        // top.
        TapIcon.transform.position = new Vector3(0, 0, 0);
        TapIcon.SetActive(true);
        SetIndexBt(ImgBgButton);
    }
    void ShowTapIconTutorial2()
    {
        // With the menu closed, the icon points at the menu button; with it open, at the level-up
        // button.
        if (!Menu.activeInHierarchy)
        {
            ShowTapIconAtBtMenu();
        }
        else
        {
            ShowTapIconAtBtLvUp();

        }
    }
    void ShowTapIconTutorial3()
    {
        if (!Menu.activeInHierarchy)
        {
            ShowTapIconAtBtMenu();
        }
        else
        {
            ShowTapIconAtBtHire();
        }
    }
    void ShowTapIconTutorial4()
    {
        // PostScripts.PostTutorial is called before the icon is placed on the post button.
        PostScripts.staticScripts.PostTutorial();
        TapIcon.transform.position = BtPost.transform.position;
        TapIcon.SetActive(true);
        SetIndexBt(BtPost);
    }
    void ShowTapIconTutorial5()
    {
        GetTimeNTP.staticScripts.HarvestTutorial();
        TapIcon.transform.position = BtHarvest.transform.position;
        TapIcon.SetActive(true);
        SetIndexBt(BtHarvest);
    }
    void ShowTapIconTutorial9()
    {
        TapIcon.transform.position = BtReturn.transform.position;
        TapIcon.SetActive(true);
        SetIndexBt(BtReturn);
    }

    void ShowTapIconAtBtMenu()
    {
        // Activated here because Tutorial1 keeps the menu button hidden until tutorial 2 is
        // complete.
        BtMenu.SetActive(true);
        TapIcon.transform.position = BtMenu.transform.position;
        TapIcon.SetActive(true);
        ShowBgOfButton();
        SetIndexBt(BtMenu);
    }
    void ShowTapIconAtBtLvUp()
    {
        TapIcon.transform.position = BtLvUp.transform.position;
        TapIcon.SetActive(true);
        // The level-up and hire buttons are not among SetIndexBt's five tracked objects. So only
        // the under-menu background is shown, with no reordering.
        ShowBgUnderMenu();
    }
    void ShowTapIconAtBtHire()
    {
        TapIcon.transform.position = BtHire.transform.position;
        TapIcon.SetActive(true);
        ShowBgUnderMenu();
    }

    void HideTapIcon()
    {
        // Resets the guard and the active id, along with the three dim images and the tutorial
        // root, so the next TutorialN can open.
        _idtutorial = -1;
        _isShow = false;
        pTutorial.SetActive(false);
        TapIcon.SetActive(false);
        ImgBgButton.SetActive(false);
        ImgBgUnderMenu.SetActive(false);
        ImgBgTopMenu.SetActive(false);
    }
    public void TutorialLvUp()
    {
        // UIManager calls this each time the character tab is shown. Until tutorial 4 is complete,
        // both sets of artifact, shop, achievement and option buttons are hidden;
        // CompleteTutorial4 shows them again.
        if (_isComplete4 == false)
        {
            BtArtifact.SetActive(false);
            BtShop.SetActive(false);
            BtAchivement.SetActive(false);
            BtOption.SetActive(false);
            BtArtifact1.SetActive(false);
            BtShop1.SetActive(false);
            BtAchivement1.SetActive(false);
            BtOption1.SetActive(false);
        }
        /////////////// tutorial 2
        if (_isComplete2 == false)
        {
            // Only the active tutorial moves the icon: tutorial 2 to level-up, tutorial 3 to hire.
            if (_idtutorial == 2)
            {
                ShowTapIconAtBtLvUp();
                return;
            }
        }
        /////////////// tutorial 3 
        if (_isComplete3 == false)
        {
            if (_idtutorial == 3)
            {
                ShowTapIconAtBtHire();
                return;
            }
        }
    }
    void CompleteTutorial4()
    {
        if (_isComplete4 == false)
        {
            _isComplete4 = true;
            PlayerPrefs.SetInt(Common.KeyTutorial4, 1);
            BtArtifact.SetActive(true);
            BtShop.SetActive(true);
            BtAchivement.SetActive(true);
            BtOption.SetActive(true);
            BtArtifact1.SetActive(true);
            BtShop1.SetActive(true);
            BtAchivement1.SetActive(true);
            BtOption1.SetActive(true);
        }
    }
    void CompleteTutorial5()
    {
        if (_isComplete5 == false)
        {
            _isComplete5 = true;
            PlayerPrefs.SetInt(Common.KeyTutorial5, 1);
            // On iPhone, finishing tutorial 5 goes straight on to the push-panel tutorial 6.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                PopUpTutorial.ShowTutorial6();
            }
        }
    }
    public void CompleteTutorial6()
    {
        // The key is written only once, but pTutorial is hidden either way.
        if (!PlayerPrefs.HasKey(Common.KeyTutorial6))
        {
            PlayerPrefs.SetInt(Common.KeyTutorial6, 1);
        }
        pTutorial.SetActive(false);

    }
    public void CompleteTutorial(int id)
    {
        // Repeat completions of 2 or 3 return before HideTapIcon, so they leave any showing
        // tutorial in place. Every other id reaches it.
        if (id == 2)
        {
            if (_isComplete2)
            {
                return;
            }
        }
        if (id == 3)
        {
            if (_isComplete3)
            {
                return;
            }
        }
        // Runs before the switch, so even an id with no case clears the tutorial UI and _isShow.
        HideTapIcon();
        switch (id)
        {
            case 1:
                _isComplete1 = true;
                PlayerPrefs.SetInt(Common.KeyTutorial1, 1);
                break;
            case 2:
                _isComplete2 = true;
                GameManager.staticScripts.lstItemMember[0].SetActive(true);
                PlayerPrefs.SetInt(Common.KeyTutorial2, 1);
                break;
            case 3:
                _isComplete3 = true;
                PlayerPrefs.SetInt(Common.KeyTutorial3, 1);
                break;
            case 4:
                CompleteTutorial4();
                break;
            case 5:
                CompleteTutorial5();
                break;
            case 6:
                CompleteTutorial6();
                break;
            case 9:
                _isComplete9 = true;
                PlayerPrefs.SetInt(Common.KeyTutorial9, 1);
                break;

        }
    }
    void SetIndexBt(GameObject Bt)
    {
        // Collects the sibling indexes of the five tracked objects, which must share a parent, and
        // takes the highest. Later siblings draw on top in Unity UI. So the chosen object goes to
        // that top slot, the dim image right below it and the rest under that. Example: Post 3,
        // Harvest 4, Return 5, Menu 6 and image 7 give max 7; for BtMenu the order ends Post 3,
        // Harvest 4, Return 5, image 6, Menu 7.
        List<int> index = new List<int>();
        index.Add(BtMenu.transform.GetSiblingIndex());
        index.Add(BtHarvest.transform.GetSiblingIndex());
        index.Add(BtReturn.transform.GetSiblingIndex());
        index.Add(BtPost.transform.GetSiblingIndex());
        index.Add(ImgBgButton.transform.GetSiblingIndex());
        int max = index[0];
        for (int i = 1; i < index.Count; i++)
        {
            if (index[i] > max)
            {
                max = index[i];
            }
        }
        // A Bt that matches none of the five moves nothing.
        if (Bt == BtMenu)
        {
            BtMenu.transform.SetSiblingIndex(max);
            ImgBgButton.transform.SetSiblingIndex(max - 1);
            BtReturn.transform.SetSiblingIndex(max - 2);
            BtHarvest.transform.SetSiblingIndex(max - 3);
            BtPost.transform.SetSiblingIndex(max - 4);
        }
        if (Bt == BtReturn)
        {
            BtReturn.transform.SetSiblingIndex(max);
            ImgBgButton.transform.SetSiblingIndex(max - 1);
            BtMenu.transform.SetSiblingIndex(max - 2);
            BtHarvest.transform.SetSiblingIndex(max - 3);
            BtPost.transform.SetSiblingIndex(max - 4);
        }
        if (Bt == BtPost)
        {
            BtPost.transform.SetSiblingIndex(max);
            ImgBgButton.transform.SetSiblingIndex(max - 1);
            BtReturn.transform.SetSiblingIndex(max - 2);
            BtHarvest.transform.SetSiblingIndex(max - 3);
            BtMenu.transform.SetSiblingIndex(max - 4);
            
        }
        if(Bt == BtHarvest)
        {
            BtHarvest.transform.SetSiblingIndex(max);
            ImgBgButton.transform.SetSiblingIndex(max - 1);
            BtReturn.transform.SetSiblingIndex(max - 2);
            BtMenu.transform.SetSiblingIndex(max - 3);
            BtPost.transform.SetSiblingIndex(max - 4);
        }
        // With the image itself chosen, it goes on top and every tracked button sits beneath it.
        if(Bt == ImgBgButton)
        {
            ImgBgButton.transform.SetSiblingIndex(max);
            BtHarvest.transform.SetSiblingIndex(max - 1);
            BtReturn.transform.SetSiblingIndex(max - 2);
            BtMenu.transform.SetSiblingIndex(max - 3);
            BtPost.transform.SetSiblingIndex(max - 4);
        }
    }
}
