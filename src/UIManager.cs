/*
 * Opens, closes and switches the tabs of the game's menu panel. ShowMenu sets the menu button's
 * animator IsOpen and shows the panel on the character tab 0.3 seconds later. Each tab method
 * activates one sub-panel, tells topMenu which TopMenuType to show and highlights the matching tab
 * button. Hide may show an interstitial, closes the panel and clears IsOpen after 0.1 seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public TopMenuScripts topMenu;
    public GameObject panel;
    public GameObject panelCharacter;
    public GameObject panelArtiface;
    public GameObject panelAchivement;
    public GameObject panelConfig;
    public GameObject panelShop;
    public GameObject BtCharacter;
    public GameObject BtDev;
    public GameObject BtShop;
    public GameObject BtAchivement;
    public GameObject BtOption;
    float lastTime;
    public static UIManager instance;
    public GameObject BtMenu;
    void Start()
    {
        instance = this;
        panel.SetActive(false);
        // r = aspect × 1.25 / 0.6666667, which is about aspect × 1.875. So a 16:9 landscape view
        // (aspect 1.778) gives about 3.33.
        float r = Camera.main.aspect * 1.25f / 0.6666667f;
        panel.GetComponent<AspectRatioFitter>().aspectRatio = r;
        
    }
    void SetIndexBt(GameObject bt)
    {
        // All five tab buttons get the unselected image first, and the chosen one is switched on
        // last, so only it stays highlighted.
        BtOption.GetComponent<ChangeImageBt>().ChangeImage(false, 0);
        BtAchivement.GetComponent<ChangeImageBt>().ChangeImage(false, 0);
        BtShop.GetComponent<ChangeImageBt>().ChangeImage(false, 0);
        BtDev.GetComponent<ChangeImageBt>().ChangeImage(false, 0);
        BtCharacter.GetComponent<ChangeImageBt>().ChangeImage(false, 0);
        bt.GetComponent<ChangeImageBt>().ChangeImage(true, 0);
    }
    public void ShowMenu()
    {
        SoundScripts.Sound.PlayChange();
        BtMenu.GetComponent<Animator>().SetBool("IsOpen", true);
        StartCoroutine(ShowMenu1());
    }
    IEnumerator ShowMenu1()
    {
        // WaitForSeconds counts scaled game time, so the panel appears 0.3 scaled seconds after
        // IsOpen is set.
        yield return new WaitForSeconds(0.3f);
        
            panel.SetActive(true);
            ShowCharacter1();
           
    }
    IEnumerator HideMenu1()
    {
        yield return new WaitForSeconds(0.1f);
        BtMenu.GetComponent<Animator>().SetBool("IsOpen", false);
    }
    public void Hide()
    {
        SoundScripts.Sound.PlayChange();
        // An interstitial may be shown as the menu closes; the button's IsOpen is cleared 0.1
        // seconds after the panel hides.
        ShowAds();
        panel.SetActive(false);
        StartCoroutine(HideMenu1());
    }
    void ShowCharacter1()
    {
        panelCharacter.SetActive(true);
        panelArtiface.SetActive(false);
        panelAchivement.SetActive(false);
        panelConfig.SetActive(false);
        panelShop.SetActive(false);
        topMenu.ShowTopMenu(TopMenuType.Character);
        SetIndexBt(BtCharacter);
        // Each time the character tab is shown, the tutorial may hide menu buttons and move its
        // tap icon.
        TutorialScripts.staticScript.TutorialLvUp();
    }
    public void ShowCharacter()
    {
        SoundScripts.Sound.PlayChange();
        ShowCharacter1();
    }
    public void ShowArtifact()
    {
        SoundScripts.Sound.PlayChange();
        panelArtiface.SetActive(true);
        panelCharacter.SetActive(false);
        panelAchivement.SetActive(false);
        panelConfig.SetActive(false);
        panelShop.SetActive(false);
        topMenu.ShowTopMenu(TopMenuType.Dev);
        SetIndexBt(BtDev);
    }


    public void ShowAchivement()
    {
        SoundScripts.Sound.PlayChange();
        panelArtiface.SetActive(false);
        panelCharacter.SetActive(false);
        panelAchivement.SetActive(true);
        panelConfig.SetActive(false);
        panelShop.SetActive(false);
        topMenu.ShowTopMenu(TopMenuType.Achivement);
        SetIndexBt(BtAchivement);
    }
    public void ShowShop()
    {
        SoundScripts.Sound.PlayChange();
        panelArtiface.SetActive(false);
        panelCharacter.SetActive(false);
        panelAchivement.SetActive(false);
        panelConfig.SetActive(false);
        panelShop.SetActive(true);
        topMenu.ShowTopMenu(TopMenuType.Shop);
        SetIndexBt(BtShop);
    }
    public void ShowOption()
    {
        SoundScripts.Sound.PlayChange();
        panelArtiface.SetActive(false);
        panelCharacter.SetActive(false);
        panelAchivement.SetActive(false);
        panelConfig.SetActive(true);
        panelShop.SetActive(false);
        topMenu.ShowTopMenu(TopMenuType.Config);
        SetIndexBt(BtOption);
    }
    void ShowAds()
    {
        // The interstitial needs at least one return and more than 10800 real seconds (three
        // hours) since AdmobManager.timeShow. For example, timeShow 100 and now 11000 give 10900,
        // so it shows.
        if (ReturnGameScripts._numberReturn > 0)
        {
            if ((Time.realtimeSinceStartup - AdmobManager.staticScripts.timeShow) > 10800)
            {
                AdmobManager.staticScripts.ShowInterstitial();
            }
        }

    }
}
