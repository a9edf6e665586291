/*
 * Models one hireable party member: its level, DPS, skill and level-up pricing, kept in sync with
 * a MemberItem row. The first InitStart reads base DPS and cost from config, subscribes to coin
 * and language changes and fetches the skill. Each InitStart then either prices hiring (locked) or
 * restores the saved level. Coin changes call UpdateCost, which prices either one level or as many
 * levels as the coins buy up to the next evolve level, and LevelUp spends that cached price. The
 * _isCal flag stops a purchase while prices are being recomputed, and the level is saved under
 * "LvMember" + MemberId.
 */
using UnityEngine;

public class PartyMember : MonoBehaviour
{
    public MemberItem memberItem;//image, text

    public string MemberId;
    public Sprite IconDetail;
    public Sprite IconLock;// normal, lock
    public Sprite IconOfMember;

    private string NameMember;
    /// <summary>
    /// DPS is the raw curve value for Level; DPS1 adds the skill bonuses and is the value that
    /// attacks and the UI use.
    /// </summary>
    private double DPS, DPS1;
    private bool isLock = true;//set islock = true when play first time ar user unlock member
    private int Level = 1;
    /// <summary>
    /// Cost1 and dpsUp1 price a single level, and Cost2 and dpsUp2 price a multi-level jump. The
    /// doubled names hold the same values after skill discounts or bonuses, and zero means not yet
    /// computed.
    /// </summary>
    private double Cost1, Cost11;//cost after skill
    private double Cost2, Cost22;
    /// <summary>
    /// _levelUp is the level count of the single-level offer; _levelUp1 is the count of the
    /// multi-level offer.
    /// </summary>
    private int _levelUp = 1;
    private int _levelUp1;
    private double dpsUp1, dpsUp11;
    private double dpsUp2, dpsUp22;

    private int skillId;
    private string nameSkill;
    private string effectSkill;
    private float SkillValue, SkillValueTemp;
    private int SkillLevel;
    private int NextLvUpSkill;

    /// <summary>
    /// Defaults only; InitStart overwrites both bases from config.
    /// </summary>
    private double DpsBase = 10;
    private double CostBase = 5;
    private int lvMax = 5000;
    private float DpsRate = 1.072f;
    private float CostRate = 1.12f;

    /// <summary>
    /// Shape constants of the DPS and cost curves, used by CalDps and CalCost.
    /// </summary>
    private float column1 = 0.08f;//cot 1
    private float column2 = 0.945f;//cot 2
    private float column3 = 1.045f;//cot 3
    private float column4 = 1.055f;

    private float SkillValueBase = 10f;
    private float SkillValueRate = 1.08f;

    /// <summary>
    /// _isCal is set while prices are recomputed; _isNormalLvUp picks single-level pricing (true)
    /// or buy-as-many pricing.
    /// </summary>
    private bool _isCal = false;
    private bool _isNormalLvUp = true;//normal, all
    private bool _isMaxLv = false;
    private bool _isLoaded = false;

    private int levelEvoNext;


    public string GetNameMember
    {
        get { return NameMember; }
    }
    public int GetLevel
    {
        get { return Level; }
    }
    public double GetDps
    {
        get { return DPS1; }
    }
    public bool GetIsMaxLv
    {
        get { return _isMaxLv; }
    }
    public bool GetIsLock
    {
        get { return isLock; }
    }
    public string GetSkillName
    {
        get { return nameSkill; }
    }
    public string GetEffectSkillName
    {
        get { return effectSkill; }
    }
    public int GetLvSkill
    {
        get { return SkillLevel; }
    }
    public float GetSkillValue
    {
        get { return SkillValue; }
    }
    public int GetNextLvUpSkill
    {
        get { return NextLvUpSkill; }
    }

    void Start()
    {
    }


    private void LoadDefaultLanguage()
    {
        NameMember = ChangeLang.GetText(Common.Member_Id, MemberId);
        nameSkill = ChangeLang.GetText(Common.Member_Skill_Id, MemberId);
        ChangeLang.OnChangeLanguage += HandleOnChangeLanguage;
    }

    private void HandleOnChangeLanguage(int id)
    {

        NameMember = ChangeLang.GetText(Common.Member_Id, MemberId);
        nameSkill = ChangeLang.GetText(Common.Member_Skill_Id, MemberId);
        effectSkill = ChangeLang.GetText(Common.Effect_Type_Id, skillId.ToString());

        memberItem.UpdateLanguage(NameMember, nameSkill,SkillLevel, isLock);
    }

    /// <summary>
    /// Close game
    /// </summary>
    public void ReturnGame()
    {   PlayerPrefs.DeleteKey("LvMember" + MemberId);  
        // Deleting the saved level means the next unlock starts again at level 1; afterwards the
        // member and its row are hidden.
        isLock = true;
        SkillLevel = 0;
        SkillValue = 0;
        Level = 0;
        DPS = 0;
        DPS1 = 0;

        gameObject.SetActive(false);
        memberItem.gameObject.SetActive(false);
    }


    public void InitStart(JSONObject j, bool islock)
    {
        // Only the first call subscribes to coin and language events and reads config, so repeated
        // calls do not stack handlers. Base DPS and cost come from list[1] and list[2], parsed
        // with the invariant culture.
        if (!_isLoaded)
        {
            ScoreManager.OnChangeCoinValue += HandleOnChangeCoin;
            _isLoaded = true;
            LoadDefaultLanguage();
            
            DpsBase = System.Convert.ToDouble(j.list[1].str, System.Globalization.CultureInfo.InvariantCulture);
            CostBase = System.Convert.ToDouble(j.list[2].str, System.Globalization.CultureInfo.InvariantCulture);
           
            GetSkill();
            
        }

        memberItem.InitMember(false, null, this);
        
        isLock = islock;
        if (isLock)
        {
            CalculaterMemberLock();
        }else
        {
            if (PlayerPrefs.HasKey("LvMember" + MemberId))
            {
                // A non-numeric saved value makes int.Parse throw.
                Level = int.Parse(PlayerPrefs.GetString("LvMember" + MemberId));
            }
            else
            {
                Level = 1;
            }
            CalculaterMember();
            // Prices the next purchase now instead of waiting for a coin change.
            UpdateCost(_isNormalLvUp);
            gameObject.GetComponent<AniPartyMember>().StartAttack(true);
        }



        memberItem.UpdateItemLock(isLock, IconLock, IconOfMember);
        memberItem.UpdateLanguage(NameMember, nameSkill,SkillLevel, isLock);
    }

    private void HandleOnChangeCoin(double value, bool normallvup)
    {
        UpdateCost(normallvup);
    }

    void UnLock()
    {
        // Reached only from LevelUp after hiring; it restores any saved level and otherwise starts
        // at 1.
        gameObject.SetActive(true);
        gameObject.GetComponent<AniPartyMember>().StartAttack(true);
        isLock = false;

        memberItem.UpdateItemLock(isLock, IconLock, IconOfMember);

        if (PlayerPrefs.HasKey("LvMember" + MemberId))
        {
            Level = int.Parse(PlayerPrefs.GetString("LvMember" + MemberId));
        }else 
        {
            Level = 1;
        }

        CalculaterMember();
        
    }


    /// <summary>
    /// Without a skill config entry, skillId stays 0 and the base and rate keep their defaults, so
    /// CalDpsNext then adds no skill of this member's own.
    /// </summary>
    void GetSkill()
    {
        JSONObject jsf = GameManager.staticScripts.GetSkillMember(MemberId);
        if (jsf != null)
        {
            skillId = int.Parse(jsf.list[3].n.ToString());
            SkillValueBase = jsf.list[4].n;
            SkillValueRate = jsf.list[5].n;
        }

        effectSkill = ChangeLang.GetText(Common.Effect_Type_Id, skillId.ToString());
    }

    /// <summary>
    /// Tinh toan cho member Lock
    /// </summary>
    public void CalculaterMemberLock()
    {
        // Prices hiring as the cost and DPS gain of reaching level 1, with level, skill and DPS
        // zeroed. NextLvUpSkill is the level at which skill level 1 is reached.
        dpsUp1 = CalDps(1);
        dpsUp11 = CalDpsNext(1,dpsUp1);

        Cost1 = CalCost(1);
        Cost11 = CalCostAfterSkill(Cost1);

        SkillLevel = 0;
        SkillValue = 0;

        Level = 0;
        DPS = 0;
        DPS1 = 0;
        NextLvUpSkill = GameManager.staticScripts.GetLvMemberWithSkillLevel(SkillLevel + 1);
        ShowInforLvUp(dpsUp11, Cost11,1);
        
    }

    public void CalculaterMember()
    {
        // Zeroing the cached prices below forces CalOneLevel and CalculaterCost to reprice from
        // the new level.
        DPS = CalDps(Level);
        DPS1 = DpsAfterSkill(DPS);
        _levelUp = 0;
        _levelUp1 = 0;

        levelEvoNext = GameManager.staticScripts.GetLevelEvolveNextMember(Level);

        Cost1 = 0;
        Cost2 = 0;
        Cost11 = 0;
        Cost22 = 0;

        if (Level == lvMax)
        {
            _isMaxLv = true;
        }
        else
        {
            _isMaxLv = false;
        }

        int level = GameManager.staticScripts.GetSkillLvOfMember(Level);
        bool skillLevelChanged = false;
        // When the level crosses a skill threshold, the new skill value is pushed out through
        // UpdateSkill; otherwise only UpdateHeroSkill runs, so exactly one of the two is called.
        if (level != SkillLevel)
        {
            skillLevelChanged = true;
            SkillLevel = level;
            SkillValue = CalSkillValue(SkillLevel);
            NextLvUpSkill = GameManager.staticScripts.GetLvMemberWithSkillLevel(SkillLevel + 1);

            GameManager.staticScripts.UpdateSkill();   // update lai skill

        }

        if (!skillLevelChanged)
            GameManager.staticScripts.UpdateHeroSkill();

        if (Level == lvMax)
        {
            // At lvMax the button gets zero gain and cost, and MemberItem then shows Max.
            ShowInforLvUp(0, 0,0);
        }

        memberItem.UpdateLvUp(nameSkill, SkillLevel, Level, DPS1);


    }

    private float CalSkillValue(int level)
    {
        float v = 0;
        if (level > 0)
        {
            // Example: base 10, rate 1.08 and skill level 3 give 10 + 1.08 × 2 = 12.16; skill
            // level 0 gives 0.
            v = SkillValueBase + SkillValueRate * (level - 1);
        }
        return v;
    }

    public void UpdateCost(bool isNormalLvUp)
    {

        // While _isCal is set, including after UpdateDps at max level, no repricing happens;
        // locked members still redraw their hire price below.
        if (!_isCal)
        {
            if (Level != lvMax && !isLock)
            {
                _isCal = true;
                _isNormalLvUp = isNormalLvUp;
                if (_isNormalLvUp)
                {
                    CalOneLevel();
                }else
                {
                    CalculaterCost(isNormalLvUp);
                }
            }
        }

        if (isLock)
        {
            ShowInforLvUp(dpsUp11, Cost11,1);
        }
    }


    private void CalOneLevel()
    {
        // The single-level price is cached and recomputed only after CalculaterMember zeroes
        // Cost11, so a coin change merely redraws it.
        if (Cost11 == 0.0f&&Level!= lvMax)
        {
            _levelUp = 1;
            // CalCost(level) is the price of leaving that level, so CalCost(Level) buys Level + 1;
            // dpsUp11 ends as the gain over the current DPS1.
            Cost1 = CalCost(Level);//cost after power
            Cost11 = CalCostAfterSkill(Cost1);//cost after skill
            int lv = Level + 1;
            dpsUp1 = CalDps(lv);//dps after power
            dpsUp11 = CalDpsNext(lv,dpsUp1);// dps after skill
            dpsUp11 = dpsUp11 - DPS1;
        }
        ShowInforLvUp(dpsUp11, Cost11,1);
        _isCal = false;
    }

    private void CalculaterCost(bool isNormalLvUp)
    {

        // The previous offer is kept and extended while it is still affordable. If it now costs
        // more than the coins, or none was made, counting restarts from Level.
        double c=0;
        //avaible lvup 1 level
        if (Cost22 > ScoreManager.staticScripts.Coin || Cost22 == 0)
        {
            _levelUp1 = 0;
            Cost2 = 0;
        }

        // Example: Level 10, next evolve level 25 and coins for three levels sum CalCost(10) +
        // CalCost(11) + CalCost(12), giving _levelUp1 = 3 and a gain measured at level 13. If
        // Level + _levelUp1 is already past the evolve level, the old offer is shown unchanged.
        if (Level + _levelUp1 <= levelEvoNext)// chua nha cap 25,50,100
        {
            for (int i = Level + _levelUp1; i <= levelEvoNext; i++)
            {

                c = CalCost(i); //cost after power
                
                if (Cost2 + c <= ScoreManager.staticScripts.Coin)
                {
                    Cost2 = Cost2 + c;
                    _levelUp1++;
                }else
                {
                    break;
                }
            }

            // When nothing is affordable, a one-level offer is still shown so the button has a
            // price.
            if ( _levelUp1 == 0)
            {
                _levelUp1 = 1;
                Cost2 = CalCost(Level);//cost after power
            }

            // The discount is applied to the summed base cost, not to each level separately.
            Cost22 = CalCostAfterSkill(Cost2);//cost after skill
            int lv = Level + _levelUp1;
            dpsUp2 = CalDps(lv);//dps after power
            dpsUp22 = CalDpsNext(lv, dpsUp2) ;// after skill
            dpsUp22 = dpsUp22 - DPS1;
        }

        ShowInforLvUp(dpsUp22, Cost22,_levelUp1);
        _isCal = false;
    }

    private void ShowInforLvUp(double dpsUp, double cost,int numberLvUp)
    {

        memberItem.UpdateInforBtLvUp(dpsUp, cost,numberLvUp,Level,lvMax,isLock);
    }

    /// <summary>
    /// Tinh cost voi 1 level
    /// </summary>
    /// <returns></returns>
    private double CalCost(int level)
    {
        double c = 0;
        if (level <= 150)
        {
            // Example: base 5 at level 3 gives 5 × 1.12² = 6.272, floored to 6 when the evolve
            // rate is 1. Above level 150 the curve continues from 5 × 1.12^150 and grows by 1.055
            // per level.
            c = CostBase * System.Math.Pow(CostRate, level - 1);
        }else
        {
            c = CostBase * System.Math.Pow(CostRate, (150)) * System.Math.Pow(column4, (level-150));
        }
        
        c = c * GameManager.staticScripts.GetEvolveCostRate(level);
        c = System.Math.Floor(c);
        return c;
    }

    private double CalCostAfterSkill(double cost1)
    {

        double c = cost1;
        // Both discount fractions come off the same undiscounted price; for example, 0.1 and 0.05
        // turn 100 into 85.
        c = c - (c * GameManager.staticScripts.GetValueSkill(SkillType.LvUpCostDownAll)) -
            (c * GameManager.staticScripts.GetValueSkill(SkillType.LvUpCostDownMember));
        c = System.Math.Floor(c);
        return c;
    }

    private double CalDps(int currentlevel)
    {
        double d = 0;

        if (currentlevel <= 150)
        {
            // Example: at level 1 with base 10 this is 10 × 1 × (0.072 / 0.08) × 1 ≈ 9, floored to
            // 9 at evolve rate 1. Past level 150 it grows by 1.045 per level from the level-150
            // value.
            d = DpsBase * System.Math.Pow(DpsRate, currentlevel - 1) *
            ((System.Math.Pow(DpsRate, currentlevel) - 1) / column1) *
            System.Math.Pow(column2, currentlevel - 1);
        }else 
        {
            d = DpsBase * System.Math.Pow(DpsRate, 150 ) *
                  ((System.Math.Pow(DpsRate, 150) - 1) / column1) *
                  System.Math.Pow(column2, 150) *  System.Math.Pow(column3, (currentlevel - 150));
        }

        d = d * GameManager.staticScripts.GetEvolveDpsRate(currentlevel);
        d = System.Math.Floor(d);

       
        return d;
    }

    /// <summary>
    /// Tinh dps sau khi cong skill, boost
    /// </summary>
    /// <param name="dps"></param>
    /// <returns></returns>
    private double DpsAfterSkill(double dps)
    {
        double dp = dps;
        // Bonuses are added, not compounded: fractions 0.2 and 0.1 turn 100 into 130.
        dp = dp + (dp * GameManager.staticScripts.GetValueSkill(SkillType.DpsAll))
            + (dp * GameManager.staticScripts.GetValueSkill(SkillType.DpsMember));
        dp = System.Math.Floor(dp);
        return dp;
    }

    /// <summary>
    /// Tinh dps up sau khi cong skill, boost
    /// </summary>
    /// <param name="dps"></param>
    /// <returns></returns>
    private double CalDpsNext(int currentlevel, double dps)
    {
        // Uses the skill level the member would have at currentlevel, so a purchase that crosses a
        // skill threshold shows the boosted gain.
        int level = GameManager.staticScripts.GetSkillLvOfMember(currentlevel);
        if (level > 0)
        {
            SkillValueTemp = SkillValueBase + SkillValueRate * (level - 1);
        }
        else
        {
            SkillValueTemp = 0;
        }
        float valueTemp1 = SkillValueTemp;
        float valueTemp2 = SkillValueTemp;

        // The hypothetical skill value counts only toward this member's own skill type: skill 1
        // for all-DPS and skill 3 for member DPS.
        if (skillId != 1)
        {
            valueTemp1 = 0;
        }
        if (skillId != 3)
        {
            valueTemp2 = 0;
        }


        double dp = dps;
        dp = dp + (dp * GameManager.staticScripts.GetValueSkillTemp(SkillType.DpsAll, this, valueTemp1))
            + (dp * GameManager.staticScripts.GetValueSkillTemp(SkillType.DpsMember, this, valueTemp2));
        dp = System.Math.Floor(dp);
        return dp;
    }


    private void Attack1(float time1)
    {
        Attack(time1);
    }

    /// <summary>
    /// cong cho box
    /// </summary>
    /// <param name="interval"></param>
    public void Attack(float interval)
    {
  
        // Skipped while the box is delayed or the member is locked. Damage is DPS1 × interval,
        // e.g. 200 × 0.5 = 100.
        if (!CreateBox.staticScripts.IsDelay && !isLock)
        {
            double d = GetDps;
            d *= interval;

            CreateBox.staticScripts.AttackBlock(d, true);
            SoundScripts.Sound.PlayMemberDig();
        }
    }



    public void LevelUp()
    {
        
        // Hiring uses effect index MemberId − 1, so MemberId must be numeric.
        if (isLock && !_isCal)
        {
            if (ScoreManager.staticScripts.Coin >= Cost11)
            {
                int ind = int.Parse(MemberId) - 1;
                EffectEvolveMember.instance.Show(ind,true);
            
                SoundScripts.Sound.PlayLvUpOk();
                GameManager.staticScripts.HireNextMember(this);
                // The price is copied before UnLock, because UnLock's CalculaterMember zeroes
                // Cost11.
                double cost = Cost11;
                UnLock();
                ScoreManager.staticScripts.UpdateCoin(-cost);

                TutorialScripts.staticScript.CompleteTutorial(3);
                memberItem.PlayAni();
            }
        }
        else
        {
            if (Level < lvMax)
            {
                // Uses the offer matching the current pricing mode: Cost11 for one level, or
                // Cost22 for _levelUp1 levels.
                double cost0 = Cost11;
                int lup = _levelUp;
                if (!_isNormalLvUp)
                {
                    cost0 = Cost22;
                    lup = _levelUp1;
                }

                if (ScoreManager.staticScripts.Coin >= cost0 && !_isCal)
                {
                    memberItem.PlayAni();

                    SoundScripts.Sound.PlayLvUpOk();
                    Level = Level + lup;

                    if (GameManager.staticScripts.IsEvolve(Level))
                    {
                        int ind = int.Parse(MemberId) - 1;
                        EffectEvolveMember.instance.Show(ind, false);
                    }


                    GameObject ef = PoolEffectTap.staticScripts.GetEffectLvUp();
                  
                    ef.SetActive(true);
                    ef.transform.parent = memberItem.ImgIcon.transform;
                    ef.transform.position = memberItem.ImgIcon.transform.position;
                    ef.transform.localScale = Vector3.one;
                    
                    

                    // Rebuilds DPS and zeroes the cached prices before charging the copied cost0,
                    // then saves the new level.
                    CalculaterMember();
                    ScoreManager.staticScripts.UpdateCoin(-cost0);

                    SaveData();
                    
                }
            }
        }
    }

    public void SaveData()
    {
        PlayerPrefs.SetString("LvMember" + MemberId, Level.ToString());
    }

    public float GetValueSkill(SkillType type)
    {
        // Contributes its skill value only when unlocked and when the requested type's numeric
        // value equals skillId.
        float f = SkillValue;
        if (isLock)
        {
            f = 0;
        }else if ((int)type != skillId)
        {
            f = 0;
        }
   
        return f;
    }

    public void ShowDetail()
    {
        GameManager.staticScripts.ShowDetailMember(this);
    }

    /// <summary>
    /// _isCal blocks cost recalculation while dps and costs are rescaled for new skill values;
    /// UpdateCostAfterSkill clears it.
    /// </summary>
    public void UpdateDps()
    {
        _isCal = true;
        DPS1 = DpsAfterSkill(DPS);
        memberItem.UpdateDps(DPS1);

        // A member at max level never reaches UpdateCostAfterSkill, so _isCal stays set and
        // UpdateCost keeps skipping.
        if (!_isMaxLv)
        {
            UpdateCostAfterSkill();
        }
    }

    /// <summary>
    /// Update lai chi phi lvup
    /// </summary>
    private void UpdateCostAfterSkill()
    {

        // Rescales the cached base prices and gains with the current skill values instead of
        // recomputing the curves; each branch matches the offer the button is currently showing.
        if (isLock)
        {
            Cost11 = CalCostAfterSkill(Cost1);//cost after skill
            dpsUp11 = CalDpsNext(Level+1,dpsUp1);// dps after skill
            dpsUp11 = dpsUp11 - DPS1;

            ShowInforLvUp(dpsUp11, Cost11, 1);
        }
        else if (_isNormalLvUp)
        {
            Cost11 = CalCostAfterSkill(Cost1);
            dpsUp11 = CalDpsNext(Level + 1, dpsUp1);// dps after Skill
            dpsUp11 = dpsUp11 - DPS1;

            ShowInforLvUp(dpsUp11, Cost11, 1);
        }
        else
        {
            Cost22 = CalCostAfterSkill(Cost2);//cost after skill
            dpsUp22 = CalDpsNext(Level + _levelUp1, dpsUp2);// dps after skill
            dpsUp22 = dpsUp22 - DPS1;
            ShowInforLvUp(dpsUp22, Cost22, _levelUp1);

        }
        _isCal = false;
    }

}
