/*
 * Holds the gold, iron and ruby totals as doubles. GetData, called through InitStart, loads them
 * from PlayerPrefs strings, and each change writes them back. Gains go through AddCoin, AddIron
 * and AddRuby, which cap at GameManager.maxValue, while negative values are applied directly. Gold
 * changes are saved and sent through OnChangeCoinValue at end of frame together with the level-up
 * mode, and iron changes fire OnChangeIron at once. The iron and ruby panels hide TimeShow seconds
 * after the last gain. ReturnGame zeroes gold and pays the return bonus as flying iron pieces.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
    public TextMeshProUGUI txtCoin;
    public TextMeshProUGUI txtIron;
    public TextMeshProUGUI txtRuby;
    public Text txtCoin1;
    public Text txtIron1;
    public Text txtRuby1;
    private double iron;
    private double coin;
    private double ruby;
    public GameObject bIron;
    public GameObject bRuby;
    public GameObject IconRuby, IconIron;
    public float TimeShow;
    /// <summary>
    /// Seconds since the last positive iron or ruby gain; Update compares them with TimeShow.
    /// </summary>
    private float currentShowIron, currentShowRuby;
    private bool showiron, showruby;
    private Animator aniIron, aniRuby;
    public ToggleButton btChangeLvUp;
    public static ScoreManager staticScripts;
    /// <summary>
    /// Raised with the new gold total and whether normal level-up mode is on.
    /// </summary>
    public delegate void OnChangeCoin(double value, bool b);

    public static event OnChangeCoin OnChangeCoinValue;

    public delegate void OnChangeResource(double value);

    public static event OnChangeResource OnChangeIron;

    public double Coin
    {
        get { return coin; }
    }

    public double Iron
    {
        get { return iron; }
    }

    public double Ruby
    {
        get { return ruby; }
    }

    void Start()
    {
        staticScripts = this;
        btChangeLvUp.SetOn(_isNormalLvUp);
        aniRuby = bRuby.GetComponent<Animator>();
        aniIron = bIron.GetComponent<Animator>();
    }

    public void InitStart()
    {
        GetData();
    }

    public void ReturnGame(float x)
    {
        // Gold is zeroed and saved at once; ShowIronReturn pays the iron bonus x later, and the
        // mode goes back to normal before UpdateCoin(0) sends the reset out.
        coin = 0;
        StartCoroutine(ShowIronReturn(x));
        txtCoin.text = ConvertToDisplay.ConvertDisplay(coin);
        txtCoin1.text = ConvertToDisplay.ConvertDisplay(coin);
        PlayerPrefs.SetString(Common.KeyCoinStore, coin.ToString());
        _isNormalLvUp=true;
        btChangeLvUp.SetOn(_isNormalLvUp);
        UpdateCoin(0);
    }

    IEnumerator ShowIronReturn(float x)
    {
        yield return new WaitForSeconds(0.8f);
        var ironvalue = 1;
        var ironnumber = 15;
        float ironvalue1 = 1;
        // The bonus is split over 15 pieces that add up to x: for x = 50, 14 pieces carry 3 and
        // the first carries 50 - 42 = 8.
        if (x >= 15)
        {
            ironnumber = 15;
            ironvalue = (int) x / 15;
            ironvalue1 = x - ironvalue * 14;
        }
        else
        {
            // Below 15 each piece carries 1 and (int)x pieces are spawned, so x = 7 gives seven
            // pieces and x below 1 gives none.
            ironvalue = 1;
            ironnumber = (int) x;
        }

        for (int i = 0; i < ironnumber; i++)
        {
            var coin1 = PoolCoin.staticScripts.GetIron();
            if (i == 0)
            {
                coin1.GetComponent<RubyScripts>().coin = ironvalue1;
            }
            else
            {
                coin1.GetComponent<RubyScripts>().coin = ironvalue;
            }

            coin1.transform.position = transform.position;
            coin1.SetActive(true);
        }
    }

    /// <summary>
    /// id1 and _isUpdate drive updatecost, which refreshes one member's cost per frame.
    /// </summary>
    int id1;
    bool _isUpdate;
    private bool _isNormalLvUp = true;

    public void ChangeLvUp()
    {
        // Switching mode sends the unchanged gold out again through UpdateCoin(0) so listeners can
        // recompute with the new mode.
        _isNormalLvUp = !_isNormalLvUp;
        btChangeLvUp.SetOn(_isNormalLvUp);
        UpdateCoin(0);
        SoundScripts.Sound.PlayChange();
    }

    private void AddCoin(double coinAdd)
    {
        // Totals are capped at GameManager.maxValue, and the achievement still gets the full amount
        // added.
        if ((coin + coinAdd) <= GameManager.maxValue)
        {
            coin += coinAdd;
        }
        else
        {
            coin = GameManager.maxValue;
        }

        AchivementManager.staticScripts.UpdateValueAchive(AchiveType.CollectGold, coinAdd, true);
    }

    private void AddIron(double coinAdd)
    {
        if ((iron + coinAdd) <= GameManager.maxValue)
        {
            iron += coinAdd;
        }
        else
        {
            iron = GameManager.maxValue;
        }

        AchivementManager.staticScripts.UpdateValueAchive(AchiveType.CoolectIron, coinAdd, true);
    }

    private void AddRuby(double coinAdd)
    {
        // Unlike gold and iron, ruby gains feed no achievement.
        if ((ruby + coinAdd) <= GameManager.maxValue)
        {
            ruby += coinAdd;
        }
        else
        {
            ruby = GameManager.maxValue;
        }
    }

    public void UpdateCoin(double value)
    {
        // Positive values are capped and counted for the achievement; zero and negative values
        // skip both and are added as they are.
        if (value > 0)
        {
            AddCoin(value);
        }
        else
            coin += value;
        StartCoroutine(SaveAndNotifyCoin(value));
    }
 
 

    IEnumerator SaveAndNotifyCoin(double value)
    {
        // The save and the event wait until end of frame; each UpdateCoin call starts its own
        // coroutine.
        yield return new WaitForEndOfFrame();
        PlayerPrefs.SetString(Common.KeyCoinStore, coin.ToString());
        if (OnChangeCoinValue != null)
            OnChangeCoinValue(coin, _isNormalLvUp);
    }
    
    
    
    
    IEnumerator updatecost()
    {
        // Yields once per member to spread the work over frames, and stops after the last member
        // or when _isUpdate is cleared.
        while (_isUpdate)
        {
            if (id1 < GameManager.staticScripts.lstMember.Count)
            {
                GameManager.staticScripts.lstMember[id1].UpdateCost(_isNormalLvUp);
                id1++;
            }
            else
                _isUpdate = false;
            yield return 0;
        }

        _isUpdate = false;
    }

    public void UpdateRuby(double value)
    {
        if (value > 0)
        {
            AddRuby(value);
            // A positive gain restarts the panel's hide countdown from zero.
            currentShowRuby = 0;
            _startCountDownRuby = true;
        }
        else
        {
            ruby += value;
        }

        PlayerPrefs.SetString(Common.KeyRubyStore, ruby.ToString());
        txtRuby.text = ConvertToDisplay.ConvertDisplay(ruby);
        txtRuby1.text = ConvertToDisplay.ConvertDisplay(ruby);
    }

    public void ShowResourceRuby(bool isruby)
    {
        // The ruby panel is opened only if it is not already shown, while the iron panel is set on
        // every call; either way its countdown stays paused until the next gain restarts it.
        if (isruby)
        {
            if (!showruby)
            {
                _startCountDownRuby = false;
                aniRuby.SetBool("IsShow", true);
                showruby = true;
            }
        }
        else
        {
            _startCountDownIron = false;
            aniIron.SetBool("IsShow", true);
            showiron = true;
        }
    }

    public void UpdateIron(double value)
    {
        if (value > 0)
        {
            AddIron(value);
            currentShowIron = 0;
            _startCountDownIron = true;
        }
        else
        {
            iron += value;
        }

        PlayerPrefs.SetString(Common.KeyIronStore, iron.ToString());
        txtIron.text = ConvertToDisplay.ConvertDisplay(iron);
        txtIron1.text = ConvertToDisplay.ConvertDisplay(iron);
        if (OnChangeIron != null)
            OnChangeIron(iron);
    }

    private bool _startCountDownRuby;
    private bool _startCountDownIron;

    void Update()
    {
        // Gold text is refreshed every frame; iron and ruby text change only in their update
        // methods.
        txtCoin.text = ConvertToDisplay.ConvertDisplay(coin);
        txtCoin1.text = ConvertToDisplay.ConvertDisplay(coin);
        if (_startCountDownIron)
        {
            currentShowIron += Time.deltaTime;
            if (currentShowIron >= TimeShow)
            {
                _startCountDownIron = false;
                showiron = false;
                aniIron.SetBool("IsShow", false);
            }
        }

        if (_startCountDownRuby)
        {
            currentShowRuby += Time.deltaTime;
            if (currentShowRuby >= TimeShow)
            {
                _startCountDownRuby = false;
                showruby = false;
                aniRuby.SetBool("IsShow", false);
            }
        }
    }

    private void GetData()
    {
        // A missing key means a fresh save, so that total starts at 0.
        if (PlayerPrefs.HasKey(Common.KeyCoinStore))
        {
            coin = System.Convert.ToDouble(PlayerPrefs.GetString(Common.KeyCoinStore));
        }
        else
        {
            coin = 0;
        }

        if (PlayerPrefs.HasKey(Common.KeyIronStore))
        {
            iron = System.Convert.ToDouble(PlayerPrefs.GetString(Common.KeyIronStore));
        }
        else
        {
            iron = 0;
        }

        if (PlayerPrefs.HasKey(Common.KeyRubyStore))
        {
            ruby = System.Convert.ToDouble(PlayerPrefs.GetString(Common.KeyRubyStore));
        }
        else
        {
            ruby = 0;
        }

        txtCoin.text = ConvertToDisplay.ConvertDisplay(coin);
        txtCoin1.text = ConvertToDisplay.ConvertDisplay(coin);
        txtIron.text = ConvertToDisplay.ConvertDisplay(iron);
        txtIron1.text = ConvertToDisplay.ConvertDisplay(iron);
        txtRuby.text = ConvertToDisplay.ConvertDisplay(ruby);
        txtRuby1.text = ConvertToDisplay.ConvertDisplay(ruby);
    }
}
