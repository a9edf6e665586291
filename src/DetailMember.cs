/*
 * Fills a party member's detail popup: icon, name, level, DPS, skill name, skill level, skill
 * effect, next skill level-up and a localized memo. The popup is activated before the memo is set,
 * and OffPopup hides it with a sound.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DetailMember : MonoBehaviour
{
    public Image icon;
    public Text txtName;
    public Text txtMemo;
    public ImageTextScripts txtLv;
    public TextMeshProUGUI txtDps;
    public Text txtNameSkill;
    public Text txtEffect;
    public Text txtLvNext;
    public Text txtLvSkill;
    void Start()
    {

    }



    public void ShowDetail(PartyMember member)
    {
        icon.sprite = member.IconDetail;
        txtName.text = member.GetNameMember;
        txtLv.SetText(member.GetLevel.ToString());
        txtDps.text = ConvertToDisplay.ConvertDisplay(member.GetDps) + " DPS";
        txtNameSkill.text = member.GetSkillName;

        txtLvSkill.text = "Lv " + member.GetLvSkill;

        // Common.ConvertText merges the effect name with the numeric skill value.
        txtEffect.text = Common.ConvertText(member.GetEffectSkillName, member.GetSkillValue);
        txtLvNext.text = "Next lvUp: " + member.GetNextLvUpSkill;
        gameObject.SetActive(true);
        txtMemo.text = ChangeLang.GetText(Common.Member_Memo, member.MemberId);
    }

    public void OffPopup()
    {
        gameObject.SetActive(false);
        SoundScripts.Sound.PlayChange();
    }
}
