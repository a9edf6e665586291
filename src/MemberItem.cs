/*
 * Drives one row of the hero and party list. The row keeps either a HeroScripts or a PartyMember
 * behind it and forwards the level-up and detail buttons to that owner. It renders whatever the
 * owner pushes in: name and skill text, level and damage, lock art, and the level-up button's
 * label, cost, gain and colour. The owner calls InitMember first, so the unit suffix and target
 * are set before any update.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MemberItem : MonoBehaviour {

    public Sprite bg;
    public Sprite bg1;
    public ImageTextScripts txtLv;
    public TextMeshProUGUI txtDps;
    public TextMeshProUGUI txtCost;
    public Text txDps1;
    public Material matGray;
    public Material matNormal;
    public Text txtNameSKill;
    public Text txtNameOfMember;
    public Text txtButton;
    public Image ImgIcon;
    public Image ImgItem;
    public ChangeImgButton BtLvUp;

    private bool _isHero = true;
    private string strDPS;
    private PartyMember _member;
    private HeroScripts _hero;
    private bool _isLock;

    public Animation ani;

    public void PlayAni()
    {
        ani.Play();
    }


    /// <summary>
    /// Applies the font material for any lock state set before the first frame; UpdateItemLock
    /// keeps it in step afterwards.
    /// </summary>
    void Start()
    {
        if (_isLock)
        {
            txtDps.fontMaterial = matGray;
                
        }else
        {
            txtDps.fontMaterial = matNormal;
            
        }
    }

    public void InitMember(bool isHero, HeroScripts hero, PartyMember member)
    {
        // The mode comes from the hero argument, not isHero. A live Unity object converts to true,
        // so a non-null hero makes this a hero row with a " DMG" suffix, and null makes it a
        // member row with " DPS".
        _isHero = hero;
        if (hero)
        {
            txtNameSKill.gameObject.SetActive(false);
            strDPS = " DMG";
            _hero = hero;
            _member = null;
        }
        else
        {
            txtNameSKill.gameObject.SetActive(true);
            strDPS = " DPS";
            _hero = null;
            _member = member;
        }
    }

    /// <summary>
    /// Update languae
    /// </summary>
    /// <param name="name"></param>
    /// <param name="skillname"></param>
    /// <param name="islock"></param>
    public void UpdateLanguage(string name, string skillname,int skillLv, bool islock)
    {
        txtNameOfMember.text = name;
        // Hero rows leave the skill label and the button text untouched.
        if (!_isHero)
        {
            txtNameSKill.text = skillname + " : Lv" + skillLv;
            if (islock)
            {
                txtButton.text = ChangeLang.GetCommon("704");

            }

        }
    }

    public void UpdateItemLock( bool  islock, Sprite iconLock, Sprite iconUnlock)
    {
        _isLock = islock;
        if (islock)
        {
            txtDps.fontMaterial = matGray;
            ImgIcon.sprite = iconLock;
            ImgItem.sprite = bg1;
        }else
        {
            txtDps.fontMaterial = matNormal;
            ImgIcon.sprite = iconUnlock;
            ImgItem.sprite = bg;
        }
    }

    public void LevelUp()
    {
        if (_isHero)
            _hero.LevelUp();
        else
             _member.LevelUp();
    }

    public void DetailMember()
    {
        // Heroes always open their detail view; members open theirs only once unlocked.
        if (_isHero)
        {
            SoundScripts.Sound.PlayChange();
            _hero.ShowDetail();
            
        }else  if (_member.GetIsLock == false)
        {
            SoundScripts.Sound.PlayChange();
            _member.ShowDetail();
        }
    }


    /// <summary>
    /// Update Level
    /// </summary>
    public void UpdateLvUp(string skillName,int skillLv, int lv, double Dps)
    {
        txtNameSKill.text = skillName + " : Lv" + skillLv;
        txtDps.text = Dps.ConvertDisplay() + strDPS;

        txtLv.SetText(lv.ToString());
    }
    public void UpdateLvUp( int lv, double Dps)
    {

        txtDps.text = Dps.ConvertDisplay() + strDPS;
        txtLv.SetText(lv.ToString());
    }

    /// <summary>
    /// islock selects the hire view: the level shows 0, and the button is pink when affordable and
    /// gray otherwise, with member "2" also toggling tutorial step 3 by affordability. Unlocked
    /// rows show Max at lvMax; otherwise the button is labelled for Level + numberLvUp.
    /// </summary>
    public void UpdateInforBtLvUp(double dpsUp,double cost,int numberLvUp, int Level, int lvMax, bool islock)
    {
        if (islock)
        {
            if (cost > ScoreManager.staticScripts.Coin)
            {
                BtLvUp.ChangeGray();
                if (_member.MemberId == "2")
                {
                    TutorialScripts.staticScript.Tutorial3(false);
                }
            }
            else
            {
                if (_member.MemberId == "2")
                {
                    TutorialScripts.staticScript.Tutorial3(true);
                }
                BtLvUp.ChangePink();
                
            }

            txtLv.SetText("0");
            txtCost.text = cost.ConvertDisplay();
            txDps1.text = "+" + dpsUp.ConvertDisplay() + strDPS;
        }else
        {
            if (Level == lvMax)
            {
                txtButton.text = "Max";
                txtCost.text = string.Empty;
                txDps1.text = string.Empty;
                BtLvUp.ChangeGray();
            }else
            {
                int lv = Level + numberLvUp;
                // Example: Level 24 with numberLvUp 1 checks level 25. If IsEvolve accepts it, the
                // button reads Evolve and turns pink when affordable; otherwise it reads Lv +1 and
                // turns green when affordable.
                if (GameManager.staticScripts.IsEvolve(lv))
                {
                    txtButton.text = "Evolve";
                    if (cost <= ScoreManager.staticScripts.Coin)
                        BtLvUp.ChangePink();
                }else
                {
                    txtButton.text = "Lv +" + numberLvUp;
                    if (cost <= ScoreManager.staticScripts.Coin)
                        BtLvUp.ChangeGreen();
                }

                // An unaffordable cost always ends gray, whichever label was chosen above.
                if (cost > ScoreManager.staticScripts.Coin)
                {

                    BtLvUp.ChangeGray();
                }
                txtCost.text = cost.ConvertDisplay();
                txDps1.text = "+" + dpsUp.ConvertDisplay() + strDPS;
            }
         
        }
    }

    public void UpdateDps(double dps)
    {
        txtDps.text =dps.ConvertDisplay() + strDPS;
    }
}
