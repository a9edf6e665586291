/*
 * Fetches network time over UDP on a background thread, compares it with the timestamp saved at
 * the last session, and turns the gap into an offline coin harvest. A coroutine polls
 * threadRunning to learn when the thread is done, then decodes the reply on the main thread.
 * Another coroutine saves the current time every second and reschedules local notifications every
 * ten seconds. CheckHarvest adds up offline seconds in the "TimeOutGame" preference and shows the
 * harvest button once enough time has built up. Harvest and GetHarvest then turn that time into
 * coins spawned from the button.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Runtime.CompilerServices;
using UnityEngine;

public class GetTimeNTP : MonoBehaviour
{
	public string[] servers = new string[] {
			"nist1-macon.macon.ga.us",
			"nist1-chi.ustiming.org",
			"time.nist.gov",
			"ntp-nist.ldsbc.edu",
			"nist1-la.ustiming.org",
			"time.windows.com" ,
			"nist1-ny.ustiming.org"
	};
	/// <summary>
	/// Holds the 48-byte request before sending and the server's reply afterwards.
	/// </summary>
	byte[] rcvData = new byte[48];
	DateTime ntpDate;
	DateTime ntpDateSave;
	/// <summary>
	/// Realtime seconds at the moment the reply was decoded; adding elapsed realtime to ntpDate
	/// gives the current network time.
	/// </summary>
	float rcvAppDate;

	IPEndPoint ipAny;
	UdpClient sock;

	Thread thread;
	bool threadRunning = false;
	/// <summary>
	/// Minimum offline seconds, 180, before the harvest button appears; also the fallback harvest
	/// time.
	/// </summary>
	int timeget = 180;

	public bool IsGetTime {
		get {
			return _isCanGetTime;
		}
	}
	bool _isCanGetTime = false;
	bool _isReplyReceived = false;
	float timePlayGame = 0;

	public static GetTimeNTP staticScripts;

	public GameObject BtHarvest;
	/// <summary>
	/// Starts at 10 so the first tick of SaveDataDate schedules notifications right away.
	/// </summary>
	int d = 10;
	bool OnNotification = false;
    /// <summary>
    /// True from Awake until the first resume, so that resume does not start a second fetch on top
    /// of the one Start starts.
    /// </summary>
    bool _start = false;
    /// <summary>
    /// Guards against overlapping fetches; it is cleared when WaitForRequest finishes.
    /// </summary>
    bool _isStartGet;
    double _timeoutgame = 0;
    bool _tutorial = false;

    public void ReturnGame()
    {
        ShowBtHarvest(false);
    }

    void Awake()
    {
        _start = true;
    }

    void Start()
    {
        staticScripts = this;
        if (PlayerPrefs.HasKey(Common.KeyNotification))
        {
            OnNotification = PlayerPrefs.GetInt(Common.KeyNotification) == 1;
        }
        else
        {
            OnNotification = true;
        }

		GetTime ();
        StartCoroutine(SaveDataDate());
    }

    /// <summary>
    /// A resume after the first one starts a new fetch, which recomputes offline time; pausing
    /// flushes preferences to disk.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            if (!_start)
            {
                GetTime();
            }
            _start = false;
        }
        else
        {
            PlayerPrefs.Save();
        }
    }

    void GetTime()
    {
        if (!_isStartGet)
        {
            _isStartGet = true;
            // Recorded before the fetch so SaveTime can advance the saved date by local realtime
            // if no reply arrives.
            timePlayGame = Time.realtimeSinceStartup;
            GetDateSave();
            SyncDate();
        }
    }


    /// <summary>
    /// Saves the time every second. Every tenth tick, once tutorial step 6 is done and
    /// notifications are on, it cancels and reschedules the three reminders at 12, 24 and 48 hours,
    /// so they stay that far ahead of the last moment the game ran.
    /// </summary>
    IEnumerator SaveDataDate()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            if (d == 10)
            {
                d = 0;
                if (OnNotification && PlayerPrefs.HasKey(Common.KeyTutorial6))
                {
                    SA_Singleton<UM_NotificationController>.instance.CancelAllLocalNotifications();
					SA_Singleton<UM_NotificationController>.instance.ScheduleLocalNotification(ChangeLang.GetTitle(),ChangeLang.GetCommon("901"), 43200);
					SA_Singleton<UM_NotificationController>.instance.ScheduleLocalNotification(ChangeLang.GetTitle(),ChangeLang.GetCommon("902"), 86400);
					SA_Singleton<UM_NotificationController>.instance.ScheduleLocalNotification(ChangeLang.GetTitle(),ChangeLang.GetCommon("903"), 172800);
				}
            }
            d++;
            SaveTime();
        }
    }

    /// <summary>
    /// Saves the choice as 1 or 0, and applies it to scheduled reminders only after tutorial step
    /// 6.
    /// </summary>
    public void TurnOnNotification(bool b)
    {
        OnNotification = b;
        PlayerPrefs.SetInt(Common.KeyNotification, b ? 1 : 0);
        if (PlayerPrefs.HasKey(Common.KeyTutorial6))
        {
            if (OnNotification)
            {
                SA_Singleton<UM_NotificationController>.instance.CancelAllLocalNotifications();
				SA_Singleton<UM_NotificationController>.instance.ScheduleLocalNotification(ChangeLang.GetTitle(),ChangeLang.GetCommon("901"), 43200);
				SA_Singleton<UM_NotificationController>.instance.ScheduleLocalNotification(ChangeLang.GetTitle(),ChangeLang.GetCommon("902"), 86400);
				SA_Singleton<UM_NotificationController>.instance.ScheduleLocalNotification(ChangeLang.GetTitle(),ChangeLang.GetCommon("903"), 172800);
            }
            else
            {
                SA_Singleton<UM_NotificationController>.instance.CancelAllLocalNotifications();
            }
        }
    }

    /// <summary>
    /// Clears both result flags before starting the thread, so WaitForRequest never reads a result
    /// left from an earlier fetch.
    /// </summary>
    public void SyncDate()
    {
        if (!threadRunning)
        {
            threadRunning = true;
            _isCanGetTime = false;
            _isReplyReceived = false;
            thread = new Thread(Request);
            thread.Start();

            StartCoroutine(WaitForRequest());
        }
    }

    /// <summary>
    /// Runs off the main thread: it tries each server in order (3 s for each reply) and gives up
    /// after all 7 fail. Unity APIs must not be called here. threadRunning is the only signal back.
    /// </summary>
    void Request()
    {
        int k = 0;
        while (true)
        {
            try
            {
                string server = servers[k];

                IPHostEntry hostEntry = Dns.Resolve(server);
                IPEndPoint endPoint = new IPEndPoint(hostEntry.AddressList[0], 123);
                using UdpClient sock = new UdpClient();
                sock.Connect(endPoint);
                sock.Client.ReceiveTimeout = 3000;
                Initialize();
                sock.Send(rcvData, rcvData.Length);
                rcvData = sock.Receive(ref endPoint);
                _isReplyReceived = true;
				threadRunning = false;
                break;
            } catch (Exception)
            {
                k++;
                if ( k >= 7) {
                    break;
                }
            }
        }
        threadRunning = false;
    }

    void Initialize()
    {
        // 0x1B sets the NTP header to version 3, client mode, with all other fields zero.
        rcvData[0] = 0x1B;
        for (int i = 1; i < 48; i++) rcvData[i] = 0;
    }

    /// <summary>
    /// NTP keeps the transmit timestamp in bytes 40 to 47 as big-endian seconds since 1900 followed
    /// by a 32-bit fraction. The bytes are reversed before BitConverter reads them, so a
    /// little-endian platform gets the right value. The seconds since the last save go to
    /// SkillHeroManager, or 0 if no reply came.
    /// </summary>
    IEnumerator WaitForRequest()
    {
        while (threadRunning) yield return 0;

        if (_isReplyReceived)
        {
            rcvAppDate = Time.realtimeSinceStartup;
            ntpDate = new DateTime(1900, 1, 1);
            double high = BitConverter.ToUInt32(new byte[] { rcvData[43], rcvData[42], rcvData[41], rcvData[40] }, 0);
            double low = BitConverter.ToUInt32(new byte[] { rcvData[47], rcvData[46], rcvData[45], rcvData[44] }, 0);
            ntpDate = ntpDate.AddSeconds(high + (low / 0xFFFFFFFF));
            _isCanGetTime = true;
            SaveTime();
            SkillHeroManager.instance.GetTimeStart(GetSecondOutGame());
            StartCoroutine(CheckHarvest());
        }
        else
        {
            SkillHeroManager.instance.GetTimeStart(0);
            _isCanGetTime = false;
        }
        Debug.Log("complete NTP " + Time.realtimeSinceStartup);
        _isStartGet = false;
    }

    /// <summary>
    /// Only meaningful after a successful fetch; before that it builds on the DateTime default.
    /// </summary>
    public DateTime Date
    {
        get { return ntpDate.AddSeconds(Time.realtimeSinceStartup - rcvAppDate); }
    }

    /// <summary>
    /// With network time, it writes the live network clock to "NTPTime". Without it, it writes
    /// device UTC to "TimeLoCal" if no network time was ever saved. Otherwise it advances the last
    /// saved date by the realtime since the fetch began and writes that back to "NTPTime". Fields
    /// are year, month, day, hour, minute and second, joined by commas with no padding.
    /// </summary>
    public void SaveTime()
    {
        if (_isCanGetTime)
        {
            DateTime dateTime = ntpDate.AddSeconds(Time.realtimeSinceStartup - rcvAppDate);
            string s = (dateTime.Year) + "," + dateTime.Month + "," + (dateTime.Day) + ",";
            s += (dateTime.Hour) + "," + (dateTime.Minute) + "," + (dateTime.Second);
            PlayerPrefs.SetString("NTPTime", s);
        }
        else
        {
            if (!PlayerPrefs.HasKey("NTPTime"))
            {
                DateTime dateTime = DateTime.Now.ToUniversalTime();
                string s = (dateTime.Year) + "," + dateTime.Month + "," + (dateTime.Day) + ",";
                s += (dateTime.Hour) + "," + (dateTime.Minute) + "," + (dateTime.Second);
                PlayerPrefs.SetString("TimeLoCal", s);
            }
            else
            {
                DateTime dateTime = ntpDateSave;
                dateTime = dateTime.AddSeconds(Time.realtimeSinceStartup - timePlayGame);
                string s = (dateTime.Year) + "," + dateTime.Month + "," + (dateTime.Day) + ",";
                s += (dateTime.Hour) + "," + (dateTime.Minute) + "," + (dateTime.Second);
                PlayerPrefs.SetString("NTPTime", s);
            }
        }
    }

    void OnApplicationQuit()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Prefers "NTPTime", falls back to "TimeLoCal", and finally to device UTC, which gives zero
    /// offline time.
    /// </summary>
    void GetDateSave()
    {
        if (!PlayerPrefs.HasKey("NTPTime"))
        {
            if (PlayerPrefs.HasKey("TimeLoCal"))
            {
                string str = PlayerPrefs.GetString("TimeLoCal");
                string[] parts = str.Split(',');
                ntpDateSave = new DateTime(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]), int.Parse(parts[4]), int.Parse(parts[5]));
            }
            else
            {
                ntpDateSave = DateTime.Now.ToUniversalTime();
            }
        }
        else
        {
            string str = PlayerPrefs.GetString("NTPTime");
            string[] parts = str.Split(',');
            ntpDateSave = new DateTime(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]), int.Parse(parts[4]), int.Parse(parts[5]));
        }
    }

    /// <summary>
    /// Network time minus the last saved time. Example: saved at 10:00:00 with a reply of 10:05:30
    /// gives 330 seconds.
    /// </summary>
    public double GetSecondOutGame()
    {
        double second = 0;
        DateTime dateTime = ntpDate;
        TimeSpan d = dateTime.Subtract(ntpDateSave);
        second = d.TotalSeconds;
        return second;
    }

    /// <summary>
    /// After half a second, and only once tutorial step 5 is done and hired members deal damage, it
    /// adds this session's gap to the stored total and floors the result. Example: 100 stored
    /// seconds plus a 90-second gap gives 190, which is at least 180, so the button is shown.
    /// </summary>
    IEnumerator CheckHarvest()
    {
        yield return new WaitForSeconds(0.5f);
        if (PlayerPrefs.HasKey(Common.KeyTutorial5))
        {
            if (_isCanGetTime && GameManager.staticScripts.GetMemberDps() > 0)
            {
                double second = GetSecondOutGame();
                if (PlayerPrefs.HasKey("TimeOutGame"))
                {
                    double ss = Convert.ToDouble(PlayerPrefs.GetString("TimeOutGame"));
                    second += ss;
                }
                second = Math.Floor(second);
                PlayerPrefs.SetString("TimeOutGame", second.ToString());
                if (second >= timeget)
                {
                    _timeoutgame=second;
                    ShowBtHarvest(true);
                }
                else
                {
                    ShowBtHarvest(false);
                }
            }
            else
            {
                ShowBtHarvest(false);
            }
        }
    }

    // check harvest tutorial
    public void HarvestTutorial()
    {
        _tutorial = true;
        ShowBtHarvest(true);
    }

    /// <summary>
    /// The tutorial path pays out a fixed hour without touching the stored offline total.
    /// </summary>
    public void Harvest()
    {
        if (!_tutorial)
        {
            GetHarvest();
        }else
        {
            if (!PlayerPrefs.HasKey(Common.KeyTutorial5))
            {
                TutorialScripts.staticScript.CompleteTutorial(5);
            }
            _tutorial = false;
            double value = 3600;
            if (value > 0)
            {
                double ttDame = CreateBox.staticScripts.CalHpValue(CreateBox.staticScripts.StageNumber);
                double monsterDame = GameManager.staticScripts.GetMemberDps();
                double temCoin = CreateBox.staticScripts.CalCoinValue(CreateBox.staticScripts.StageNumber);
                // Time is divided by (box HP / member damage * 1.5 + 1) and then multiplied by
                // coin per box. Example: HP 100, damage 10 and 2 coin give 3600 / 16 * 2 = 450.
                double coin = (value / (ttDame / monsterDame * 1.5f + 1)) * temCoin ;
                int count = 10;
                if (value > 5*3600)
                {
                    count =(int) value / 3600;
                }
                if (count > 0)
                {
                    coin = Math.Floor(coin / count);
                    StartCoroutine(startShow(count, coin));
                }
            }
        }

    }

    /// <summary>
    /// Offline time is capped at one day and replaced by 180 seconds when zero or less, and the
    /// stored total is reset. Coins are split into 10 pieces, or into one per hour beyond five
    /// hours. Example: 86400 seconds gives 24 coins, each worth a 24th of the total, floored.
    /// </summary>
    void GetHarvest()
    {
        if (_timeoutgame > 86400)
        {
            _timeoutgame = 86400;
        }
        if (_timeoutgame <= 0)
        {
            _timeoutgame = timeget;
        }
        PlayerPrefs.SetString("TimeOutGame", "0");
        double ttDame = CreateBox.staticScripts.CalHpValue(CreateBox.staticScripts.StageNumber);
        double monsterDame = GameManager.staticScripts.GetMemberDps();
        double temCoin = CreateBox.staticScripts.CalCoinValue(CreateBox.staticScripts.StageNumber);
        double coin = (_timeoutgame / (ttDame / monsterDame * 1.5f + 1)) * temCoin ;
        int count = 10;
        if (_timeoutgame > 5 * 3600)
        {
            count = (int)_timeoutgame / 3600;
        }
        if (count > 0)
        {
            coin = Math.Floor(coin / count);
            StartCoroutine( startShow(count, coin));
        }
    }

    /// <summary>
    /// Spawns one coin for each frame at the button, each carrying the per-coin value, then hides
    /// the button.
    /// </summary>
    IEnumerator startShow(int x,double coin)
    {
        for (int i = 0; i < x; i++)
        {            
            GameObject go1 = PoolCoin.staticScripts.GetCoin();
            go1.GetComponent<CoinScripts>().coin = coin;
            go1.transform.position = BtHarvest.transform.position;
            go1.GetComponent<CoinScripts>().AddForce1(true);
            go1.SetActive(true);
            yield return null;
        }
        ShowBtHarvest(false);
    }

    void ShowBtHarvest(bool isShow)
    {
        if (isShow)
        {
            BtHarvest.SetActive(true);
        }else
        {
            BtHarvest.SetActive(false);
        }
    }
}
