/*
 * Runs a timed reward post. After a random delay a post button appears, and pressing it picks a
 * gold, ruby, skill or rewarded-video offer that a notification board shows. The chosen amounts
 * are held in _goldGet, _rubyGet, _isSkill and _skillGet until GetValue pays them out, either by
 * spawning pooled coins and rubies or by activating the skill for 30 seconds. Each way of closing
 * the board restarts the delay timer. Share and video-complete events reopen the board with only
 * the Get button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using TMPro;

public class PostScripts : MonoBehaviour
{

	#region field

	public Text txtNotify;
	public GameObject BtGet;
	public GameObject BtWathVideo;
	public GameObject BtOff;
	public GameObject BtFb;
	public GameObject BtTwitter;
	public TextMeshProUGUI txtValue;
	public GameObject BoardNotify;
	public GameObject BtPost;
	public Image iconGet;
	public Sprite iconGold;
	public Sprite iconRuby;

	private SkillAutoDig _skillGet;
	private bool _isSkill;
	private double _goldGet;
	private double _rubyGet;

	public VideoAdManager videoAds;
	string statustwitter;

	#endregion field
	IEnumerator ienumeratePost;

	public static PostScripts staticScripts;
	int stage;

	public List<Sprite> lstSpriteSkill;

	Texture2D tex;
	int value1 = 240;
	int value2 = 480;

	void Start ()
	{
		staticScripts = this;
		StartCoroutinePost ();
		ShareControl.OnShare += HandleOnShare;
		VideoAdManager.OnCompleteVideo += HandleOnCompleteVideo;
	}



	void StartCoroutinePost ()
	{
		int v = Common.RandomInt (value1, value2);
		// Stopping the previous timer first keeps a single delay running, so repeated restarts do
		// not stack.
		StopCoroutinePost ();
		ienumeratePost = StartNewPost (v);
		StartCoroutine (ienumeratePost);
	}

	void StopCoroutinePost ()
	{
		if (ienumeratePost != null) {
			StopCoroutine (ienumeratePost);

		}
	}

	void HandleOnShare (int value)
	{
		// 2 is the type that PostScreenshot passes to StartShare. The screenshot texture is
		// destroyed and the board reopens with only Get, so the amounts last set, such as
		// ShowShare's 10 rubies, are paid through GetValue.
		if (value == 2) {
			Destroy (tex);
			BoardNotify.SetActive (true);
			BtFb.SetActive (false);
			BtTwitter.SetActive (false);
			BtOff.SetActive (false);
			BtGet.SetActive (true);
			BtWathVideo.SetActive (false);
		}

	}

	void HandleOnCompleteVideo (bool sucess, int type, int value)
	{
		// Type and value are ignored. On success the board reopens with Get, so the amounts set by
		// the WatchVideo method are paid.
		if (sucess) {
			ShowGet ();
		}
	}

	public void ReturnGame ()
	{
		BtPost.SetActive (false);
		StopCoroutinePost ();
		StartCoroutinePost ();
	}

	IEnumerator StartNewPost (float time)
	{

		yield return new WaitForSeconds (time);
		stage = CreateBox.staticScripts.StageNumber;

		// The button appears here only once tutorial step 4 is saved; before that, PostTutorial
		// shows it directly.
		if (PlayerPrefs.HasKey (Common.KeyTutorial4)) {
			BtPost.SetActive (true);

		}

	}

	public void PostTutorial ()
	{
		BtPost.SetActive (true);
	}

	public void StartPost ()
	{

		if (!PlayerPrefs.HasKey (Common.KeyTutorial4)) {

			TutorialScripts.staticScript.CompleteTutorial (4);

		}
		stage = CreateBox.staticScripts.StageNumber;
		BtPost.SetActive (false);

		// Gold alone is offered for stages 10 through 49 when ReturnGameScripts._numberReturn is
		// zero. Any higher return count, or any other stage, goes through the random choice.
		if (ReturnGameScripts._numberReturn > 0) {
			RandomAllReward ();
		} else {

			if (stage >= 10 && stage < 50) {
				RewardGold ();
			} else {
				
				RandomAllReward ();

			}
		}
	}

	void RandomAllReward ()
	{
		bool isnet = GetTimeNTP.staticScripts.IsGetTime;
		DateTime datentp = GetTimeNTP.staticScripts.Date;
		bool isWatchVideo = false;
		// A video offer needs network time. It is allowed when no earlier offer time is saved, or
		// when at least 20 minutes of NTP time have passed since it. For example, a saved 10:00:00
		// and a current 10:19:59 give no video, while 10:20:00 gives one.
		if (isnet) {
			if (PlayerPrefs.HasKey ("TimeShowAds")) {
				
				string ds = PlayerPrefs.GetString ("TimeShowAds");
				// The saved value is year,month,day,hour,minute,second, as written by the two
				// WatchVideo methods.
				string[] d = ds.Split (new char[]{ ',' });
				DateTime dt = new DateTime (int.Parse (d [0]), int.Parse (d [1]), int.Parse (d [2]), int.Parse (d [3]), int.Parse (d [4]), int.Parse (d [5]));
				TimeSpan span = datentp.Subtract (dt);
				if (span.TotalMinutes >= 20) {
					isWatchVideo = true;
				}
			} else {
				isWatchVideo = true;
			}
		}

		if (isWatchVideo) {
			
			RandomCondition (datentp);
		} else {

			int v = Common.RandomInt (0, 3);
			switch (v) {
			case 0:

				RewardRuby ();

				break;
			case 1:

				RewardGold ();
				break;

			default:

				RandomSkill ();
				break;

			}

		}

	}

	void RandomCondition (DateTime datentp)
	{
		if (videoAds.IsReadyVideo ()) {
			int typevideo = videoAds.TypeVideo;
			if (typevideo == 0) {
				WatchVideoGold (datentp);
			} else {
				WatchVideoRuby (datentp);
			}
		} else {
			// With no ad ready, plain gold is given and the saved offer time stays unchanged, so
			// the next post can try a video again.
			RewardGold ();
		}
	}



	void WatchVideoRuby (DateTime datentp)
	{
		_isSkill = false;
		_rubyGet = 20;
		_goldGet = 0;
		iconGet.sprite = iconRuby;
		BoardNotify.SetActive (true);

		BtFb.SetActive (false);
		BtTwitter.SetActive (false);
		BtOff.SetActive (true);
		BtGet.SetActive (false);
		BtWathVideo.SetActive (true);
		txtValue.text = ConvertToDisplay.ConvertDisplay (_rubyGet);
		txtNotify.text = ChangeLang.GetCommon ("4102");
		// Only video offers record this time, which starts the 20-minute wait checked in
		// RandomAllReward.
		string ds = datentp.Year + "," + datentp.Month + "," + datentp.Day + "," + datentp.Hour + "," + datentp.Minute + "," + datentp.Second;
		PlayerPrefs.SetString ("TimeShowAds", ds);
	}

	void WatchVideoGold (DateTime datentp)
	{
		_isSkill = false;
		_rubyGet = 0;
		// Video gold is 50 times the stage coin value, rounded down; a coin value of 3.7 gives
		// 185.
		_goldGet = CreateBox.staticScripts.CalCoinValue (stage);
		_goldGet = _goldGet * 50;
		_goldGet = Math.Floor (_goldGet);
		iconGet.sprite = iconGold;
		BoardNotify.SetActive (true);

		BtFb.SetActive (false);
		BtTwitter.SetActive (false);
		BtOff.SetActive (true);
		BtGet.SetActive (false);
		BtWathVideo.SetActive (true);
		txtValue.text = ConvertToDisplay.ConvertDisplay (_goldGet);
		txtNotify.text = ChangeLang.GetCommon ("4102");

		string ds = datentp.Year + "," + datentp.Month + "," + datentp.Day + "," + datentp.Hour + "," + datentp.Minute + "," + datentp.Second;
		PlayerPrefs.SetString ("TimeShowAds", ds);

	}

	void ShowShare ()
	{
		_isSkill = false;
		_rubyGet = 10;
		_goldGet = 0;
		iconGet.sprite = iconRuby;
		BoardNotify.SetActive (true);

		BtFb.SetActive (true);
		BtTwitter.SetActive (true);
		BtOff.SetActive (true);
		BtGet.SetActive (false);
		BtWathVideo.SetActive (false);
		txtValue.text = ConvertToDisplay.ConvertDisplay (_rubyGet);
		txtNotify.text = ChangeLang.GetCommon ("4103");
	}

	void RandomNotCondition ()
	{
		int v = Common.RandomInt (0, 3);
		switch (v) {
		case 0:

			RewardGold ();

			break;
		case 1:

			RewardRuby ();

			break;

		default:

			RandomSkill ();

			break;
		}
	}

	void RandomSkill ()
	{
		SkillAutoDig skill = SkillHeroManager.instance.GetSkillPost ();
		if (skill == null) {
			int y = Common.RandomInt (0, 2);
			if (y == 0) {
				RewardGold ();
			} else {
				RewardRuby ();

			}
		} else {
			ShowGetSkill (skill);
		}
	}

	void ShowGetSkill (SkillAutoDig skill)
	{
		_isSkill = true;
		BoardNotify.SetActive (true);

		BtFb.SetActive (false);
		BtTwitter.SetActive (false);
		BtOff.SetActive (false);
		BtGet.SetActive (true);
		BtWathVideo.SetActive (false);
		txtValue.text = "30s";
		string icon = string.Empty;
		// SkillId must be a numeric string counted from one: "3" selects lstSpriteSkill[2].
		int aa = int.Parse (skill.SkillId);
		aa--;
		iconGet.sprite = lstSpriteSkill [aa];
		_skillGet = skill;
		txtNotify.text = ChangeLang.GetCommon ("4104");
	}

	void RewardGold ()
	{
		_isSkill = false;
		_rubyGet = 0;
		// Plain gold is 10 times the stage coin value, rounded down; a coin value of 3.7 gives 37.
		_goldGet = CreateBox.staticScripts.CalCoinValue (stage);
		_goldGet = _goldGet * 10;
		_goldGet = Math.Floor (_goldGet);
		_rubyGet = 0;
		iconGet.sprite = iconGold;

		BoardNotify.SetActive (true);

		BtFb.SetActive (false);
		BtTwitter.SetActive (false);
		BtOff.SetActive (false);
		BtGet.SetActive (true);
		BtWathVideo.SetActive (false);
		iconGet.sprite = iconGold;
		txtValue.text = ConvertToDisplay.ConvertDisplay (_goldGet);
		txtNotify.text = ChangeLang.GetCommon ("4101");
	}

	void RewardRuby ()
	{
		_isSkill = false;
		_goldGet = 0;
		_rubyGet = 5;

		iconGet.sprite = iconGold;
		BoardNotify.SetActive (true);

		BtFb.SetActive (false);
		BtTwitter.SetActive (false);
		BtOff.SetActive (false);
		BtGet.SetActive (true);
		BtWathVideo.SetActive (false);
		iconGet.sprite = iconRuby;
		txtValue.text = ConvertToDisplay.ConvertDisplay (_rubyGet);
		txtNotify.text = ChangeLang.GetCommon ("4101");
	}

	public void ShowGet ()
	{
		BoardNotify.SetActive (true);
		BtFb.SetActive (false);
		BtTwitter.SetActive (false);
		BtOff.SetActive (false);
		BtGet.SetActive (true);
		BtWathVideo.SetActive (false);

	}


	public void GetValue ()
	{
		BoardNotify.SetActive (false);
		StartCoroutinePost ();
		// The gold and ruby payouts each do nothing when their amount is zero, so only the offered
		// kind spawns.
		if (_isSkill) {
			_skillGet.ActiveSkill (30);
		} else {

			GetGold ();
			GetRuby ();
		}
	}

	void GetGold ()
	{
		if (_goldGet > 0) {
			// Gold is split into 10 to 15 coins, or one coin per unit when it is below 15. The
			// last coin takes the rounding remainder so the coins sum to _goldGet. For example, 37
			// over 12 coins gives about 3.0833 each, with the leftover added to the twelfth.
			int pos = UnityEngine.Random.Range (10, 16);
			if (_goldGet < 15)
				pos = (int)_goldGet;
			double vl = _goldGet / pos;
			for (int i = 0; i < pos; i++) {
				// At the pool's cap this may be a coin already in flight, and its value is
				// overwritten.
				GameObject g = PoolCoin.staticScripts.GetCoin ();
				if (i == pos - 1) {
					vl += _goldGet - vl * pos;
				}
				g.GetComponent<CoinScripts> ().coin = vl;
				g.transform.position = Vector3.zero - new Vector3 (0, 1, 0);
				g.SetActive (true);
			}
		}
	}



	void GetRuby ()
	{
		if (_rubyGet > 0) {
			// Each ruby object carries one unit, so 20 rubies spawn 20 objects.
			for (int i = 0; i < (int)_rubyGet; i++) {
				GameObject g = PoolCoin.staticScripts.GetRuby ();
				g.GetComponent<RubyScripts> ().coin = 1;
				g.transform.position = Vector3.zero - new Vector3 (0, 1, 0);
				g.SetActive (true);
			}
		}
	}

	public void StartWatchVideo ()
	{
		// OffPopup restarts the post timer before the ad plays; the reward board comes back
		// through HandleOnCompleteVideo.
		OffPopup ();
		videoAds.ShowVideoAd ();
	}

	public void OffPopup ()
	{
		BoardNotify.SetActive (false);
		StartCoroutinePost ();
	}

	public void ShareTwitter ()
	{
		BoardNotify.SetActive (false);

		StartCoroutine (PostScreenshot (false));
	}

	public void ShareFb ()
	{
		BoardNotify.SetActive (false);
		StartCoroutine (PostScreenshot (true));
	}

	IEnumerator PostScreenshot (bool _isfb)
	{
		// Waiting for the end of the frame makes ReadPixels copy the fully rendered screen.
		yield return new WaitForEndOfFrame ();
		int width = Screen.width;
		int height = Screen.height;
		// The texture is kept in tex so HandleOnShare can destroy it once sharing reports back.
		tex = new Texture2D (width, height, TextureFormat.RGB24, false);
		// Read screen contents into the texture
		tex.ReadPixels (new Rect (0, 0, width, height), 0, 0);
		tex.Apply ();
		ShareControl.instance.StartShare (tex, 2, _isfb);
	}


}
