/*
 * Shows a hero's name, damage, level and memo, plus one icon and effect line per skill in its
 * skill manager's list. A skill still at its minimum value counts as locked and gets the gray icon
 * and no text. The sprite, icon and text arrays are indexed per skill, so each needs at least as
 * many entries as the list.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DetailHero : MonoBehaviour
{
    public Text txtName;

    public Text txtMemo;
    public TextMeshProUGUI txtDps;

    public ImageTextScripts txtLv;

    public Sprite[] spriteGray;
    public Sprite[] spriteSkill;

    public Image[] iconSkill;
    public Text[] txtEffect;
    void Start()
    {    
            
    }

    public void ShowDetail(HeroScripts herro)
    {
        txtName.text = herro.NameMember;
        txtDps.text = ConvertToDisplay.ConvertDisplay(herro.GetDps)  +" DMG";
        txtLv.SetText(herro.GetLevel.ToString());
        gameObject.SetActive(true);
        List<SkillAutoDig> lstskill = herro.skillHeroManager.lstSkill;

        for (int i = 0; i < lstskill.Count; i++)
        {
            // Locked means the skill has not risen above its starting value.
            if (lstskill[i].SkillValue == lstskill[i].MinValue)//Lock
            {
                iconSkill[i].sprite = spriteGray[i];                
                txtEffect[i].text = string.Empty;
            }
            else
            {
                iconSkill[i].sprite = spriteSkill[i];                
                txtEffect[i].text = Common.ConvertText(ChangeLang.GetText(Common.HeroSkill_Effect, lstskill[i].SkillId), lstskill[i].SkillValue);
            }
        }

        txtMemo.text = ChangeLang.GetText(Common.Member_Memo, herro.MemberId);
    }

    public void OffDetail()
    {
        gameObject.SetActive(false);
        SoundScripts.Sound.PlayChange();
    }
}
