/*
 * Runs the "return" flow. ReturnGame works out an iron bonus from the current stage and opens a
 * confirm board. ConfirmReturn then stops play and fills a share card with the hero icon, one icon
 * per hired member and one per artifact, and CaptureScreen copies that card into tex for sharing.
 * The reset itself runs in StartReturnGame, reached either when ShareControl.OnShare reports a
 * type-1 share or when the player closes the share board. The return count is kept in the static
 * _numberReturn and saved under Common.KeyReturnStore.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;

public class ReturnGameScripts:MonoBehaviour {
    public GameObject itemShare;
    public Transform item;
    public TextMeshProUGUI txtMaxstage;
    public TextMeshProUGUI txtStage;
    public TextMeshProUGUI txtDamge;
    public TextMeshProUGUI txtDPS;
	public GameObject bConfirmReturn;
	public GameObject bShareReturn;
	public TextMeshProUGUI txtBonusReturn;
    private string _maxstage="MaxStage";
	/// <summary>
	/// Bonus set by ReturnGame and held until StartReturnGame passes it to GameManager.ReturnGame.
	/// </summary>
	private float returnvalue;
    /// <summary>
    /// Icons made by the last Load; they are destroyed and the list cleared at the start of the
    /// next Load so repeated returns don't pile up icons.
    /// </summary>
    private List<GameObject> lstItem=new List<GameObject>();
	/// <summary>
	/// Latest capture of the share card; CaptureScreen destroys the previous texture before making
	/// a new one.
	/// </summary>
	Texture2D tex;
	string encodedMedia;
	private bool _clickShare;
    public SkeletonAnimation returnEffect;
    public static int _numberReturn=0;
    public static int _maxstageReturn=0;
    public static ReturnGameScripts staticScripts;
    public TapjoyScripts tapjoyObject;
	/// <summary>
	/// Only value 1, which ShareImage always passes as the share type, starts the reset; any other
	/// value is ignored.
	/// </summary>
	void HandleOnShare (int value)
	{
        if(value==1)
        {
            bShareReturn.SetActive(false);
            StartCoroutine(StartReturnGame());
        }
	}
	
    void Start()
    {
        staticScripts=this;
        
        // A fresh install has no key, so the count starts at 0.
        if(PlayerPrefs.HasKey(Common.KeyReturnStore))
        {
            _numberReturn=PlayerPrefs.GetInt(Common.KeyReturnStore);
        }
        else{
            _numberReturn=0;
        }
        // Paired with the unsubscribe in OnDestroy so the static event keeps no handler for a
        // destroyed instance.
        ShareControl.OnShare += HandleOnShare;
    }

    void OnDestroy()
    {
        ShareControl.OnShare -= HandleOnShare;
    }
    public void ReturnGame()
    {
        int stageid = CreateBox.staticScripts.StageNumber;
		// Bonus is floor(((stage - 75) / 15) ^ 1.7): stage 75 gives 0, stage 90 gives 1, stage 105
		// gives floor(3.25) = 3, and stage 150 gives floor(15.43) = 15.
		var k = (stageid - 75) / 15f;
		var l = Mathf.Pow(k, 1.7f);
		returnvalue = Mathf.Floor(l);
		txtBonusReturn.text = returnvalue+string.Empty;
        bConfirmReturn.SetActive(true);
        TutorialScripts.staticScript.CompleteTutorial(9);
    }

    public void HideBoradConfirmReturn()
    {
        bConfirmReturn.SetActive(false);
    }

    public void ConfirmReturn()
    {
		// Play is stopped before the share board opens; the close and share buttons are hidden so
		// they are not in the capture, and CaptureScreen turns them back on afterwards.
		bConfirmReturn.SetActive(false);
        SharonControl.staticScripts.ReturnGame();
        GameManager.staticScripts.StopMember();
        SkillHeroManager.instance.StopSkill();
		btClose.SetActive(false);
		BtFb.SetActive(false);
		BtTw.SetActive(false);
		bShareReturn.SetActive(true);
        
        Load();
    }
    public GameObject btClose;
	public GameObject BtFb;
	public GameObject BtTw;
	public Image img;
	public Transform pos;
	public Transform pos2;
    public void ShareFb()
	{
		ShareImage(true);
	}
	public void ShareTwitter()
	{
		ShareImage(false);
	}

	public void HideBoardShare()
	{
		bShareReturn.SetActive(false);
		// Closing the share board skips sharing but still performs the return.
		StartCoroutine(StartReturnGame());
	}
	

	private void ShareImage(bool _isfb)
	{
        ShareControl.instance.StartShare(tex,1,_isfb);
	}
	public Sprite sprite1;
	public Sprite sprite2;
	public Sprite sprite3;
	public Sprite sprite4;
    IEnumerator StartReturnGame()
    {
        // The 1.2 s wait lets the effect play before the reset; the counter is raised and saved
        // before GameManager.ReturnGame receives the bonus.
        SoundScripts.Sound.PlayReturn();
        returnEffect.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.2f);
        _numberReturn++;
        tapjoyObject.SetLevel(_numberReturn);
        PlayerPrefs.SetInt(Common.KeyReturnStore,_numberReturn);
        GameManager.staticScripts.ReturnGame(returnvalue);
    }
    private void Load()
    {
        if(lstItem.Count>0)
        {
            foreach(var i in lstItem)
            {
                Destroy(i);
            }
            lstItem.Clear();
        }
        // coun counts every icon placed on the card, starting at 1 for the fixed chara_000 entry.
        var coun = 1;
        var stage1 = CreateBox.staticScripts.StageNumber;
		int maxstage = stage1;
        // The stored maximum only grows: it is rewritten with the current stage unless the saved
        // value is already higher.
        if (PlayerPrefs.HasKey(_maxstage))
        {
             var a = PlayerPrefs.GetInt(_maxstage);
             if (a > maxstage)
             {
                 maxstage = a;
             }
             else
             {
                PlayerPrefs.SetInt(_maxstage, maxstage);
             }

        }
        else
            PlayerPrefs.SetInt(_maxstage, maxstage);
        txtStage.text =stage1.ToString();
        txtMaxstage.text =maxstage.ToString();
         txtDamge.text = ConvertToDisplay.ConvertDisplay(GameManager.staticScripts.GetDpsHero());
        txtDPS.text = ConvertToDisplay.ConvertDisplay(GameManager.staticScripts.GetMemberDps());
        var itemShare1= Instantiate(itemShare);
        itemShare1.GetComponent<Image>().sprite=GameManager.staticScripts.GetItemShare("chara_000");
        itemShare1.transform.parent=item;
        itemShare1.transform.localScale=Vector3.one;
        lstItem.Add(itemShare1);
		foreach(var i in GameManager.staticScripts.lstHire)
        {
			coun++;
            // Member ids are 1-based and icon names are 0-based with three digits, so MemberId "5"
            // maps to "chara_004".
            int t = (int.Parse(i.MemberId)) - 1;
            string s = "chara_" + string.Format("{0:000}", t);
            var obj = Instantiate(itemShare);
            obj.GetComponent<Image>().sprite=GameManager.staticScripts.GetItemShare(s);
            obj.transform.parent=item;
            obj.transform.localScale=Vector3.one;
            lstItem.Add(obj);
        }
        foreach(var i in ArtifactManager.staticScripts.LstArt)
        {
			coun++;
            var obj = Instantiate(itemShare);
            obj.GetComponent<Image>().sprite=GameManager.staticScripts.GetItemShare(i.ArtifactIcon);
            obj.transform.parent=item;
            obj.transform.localScale=Vector3.one;
            lstItem.Add(obj);
        }
		// Background is picked by icon count: up to 16 uses sprite1, 17–32 sprite2, 33–48 sprite3,
		// and more uses sprite4.
		if (coun <= 16) {img.sprite = sprite1;}
		else if(coun>16 && coun<=32){img.sprite = sprite2;}
		else if(coun>32 && coun<=48){img.sprite = sprite3;}
		else 
        {img.sprite = sprite4;}
        // Capture runs as a coroutine because the new icons must be drawn before their pixels can
        // be read.
        StartCoroutine(CaptureScreen());
    }

	public IEnumerator CaptureScreen()
	{
		// ReadPixels copies the rendered frame, so it has to wait until end of frame, when the UI
		// with the new icons has been drawn.
		yield return new WaitForEndOfFrame();
		var pos1 = Camera.main.WorldToScreenPoint(pos.position);
		var pos22 = Camera.main.WorldToScreenPoint(pos2.position);
		// The captured rectangle runs from pos at the lower left to pos2 at the upper right in
		// screen pixels, with width and height cut to whole pixels.
		int width = (int)(pos22.x-pos1.x);
		int height = (int)(pos22.y -pos1.y);
		if (tex != null) Destroy(tex);
		tex = new Texture2D(width, height, TextureFormat.RGB24,false);
		tex.ReadPixels(new Rect(pos1.x,pos1.y,width,height), 0,0);
		tex.Apply();

         yield return new WaitForEndOfFrame();
        // The buttons hidden in ConfirmReturn come back only once tex holds the new capture.
        btClose.SetActive(true);
		BtFb.SetActive(true);
		BtTw.SetActive(true);
	}
}
