/*
 * Drives one achievement row with five claimable stages. InitStart shows progress toward the
 * current stage's requirement, and UpdateValue refreshes it as the tracked value changes. GetRuby
 * pays the stage's ruby reward, advances the stage, reloads the row from the next stage's config
 * and saves the stage in PlayerPrefs. Stage 5 means finished, and the one-argument InitStart draws
 * that completed state. The localized title is a template whose [%A] marker is replaced by the
 * requirement; it is redrawn whenever the language changes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemAchivement : MonoBehaviour
{

    public string Id;//CONFIG ID

    public Text txtName;
    public GameObject stage;
    public TextMeshProUGUI txtValue;
    public TextMeshProUGUI txtValueGet;
    public GameObject txtComplete;
    public GameObject BtGet;

    public Animation ani;

    private int currentStage = 0;
    private double currentValue;
    private double requie = 0;

    /// <summary>
    /// Ruby reward for each stage, indexed by the stage being claimed (0–4); the completed view
    /// shows the last entry.
    /// </summary>
    private int[] rubyget = { 25, 50, 100, 200, 400 };



    void Start()
    {
        OnChangeLanguage();
        ChangeLang.OnChangeLanguage += HandleOnChangeLanguage;
    }

    private void HandleOnChangeLanguage(int id)
    {
        OnChangeLanguage();
    }

    public void OnChangeLanguage()
    {
        // Assigning name renames this GameObject to the raw localized template before the
        // substitution.
        name = ChangeLang.GetText(Common.Achivement_Id, Id);
        txtName.text = name.Replace("[%A]", requie.ConvertDisplay());
    }

    private void LoadDefaultLanguage()
    {
        name = ChangeLang.GetText(Common.Achivement_Id, Id);
        txtName.text = name.Replace("[%A]", requie.ConvertDisplay());
    }

    /// <summary>
    /// vstage indexes rubyget, so it must be 0–4. The requirement is list[3] parsed with the
    /// invariant culture, so a non-numeric entry throws.
    /// </summary>
    public void  InitStart(JSONObject jsNext, int vstage, double value1)
    {
        currentValue = value1;
        requie = System.Convert.ToDouble(jsNext.list[3].str, System.Globalization.CultureInfo.InvariantCulture);
        txtValue.text = currentValue.ConvertDisplay() + "/" + requie.ConvertDisplay();
        txtComplete.SetActive(false);
        txtValueGet.text = rubyget[vstage].ToString();

        stage.GetComponent<StarScripts>().SetValueStar(vstage);
        currentStage = vstage;

        // The claim button is green only while the value meets the requirement and a stage is
        // still unclaimed.
        if (currentValue >= requie && currentStage < 5)
        {
            BtGet.GetComponent<ChangeImgButton>().ChangeGreen();
        }else
        {
            BtGet.GetComponent<ChangeImgButton>().ChangeGray();
        }

        LoadDefaultLanguage();
    }

    public void InitStart(JSONObject js)
    {
        txtValue.gameObject.SetActive(false);
        txtValueGet.text = rubyget[4].ToString();
        requie = System.Convert.ToDouble(js.list[3].str, System.Globalization.CultureInfo.InvariantCulture);
        txtComplete.SetActive(true);
        stage.GetComponent<StarScripts>().SetValueStar(5);
        BtGet.GetComponent<ChangeImgButton>().ChangeGray();
        LoadDefaultLanguage();
        currentStage = 5;
    }

    public void UpdateValue(double value)
    {
        currentValue = value;
        txtValue.text = currentValue.ConvertDisplay() + "/" + requie.ConvertDisplay();

        if (currentValue >= requie && currentStage < 5)
        {
            BtGet.GetComponent<ChangeImgButton>().ChangeGreen();
        }else
        {
            BtGet.GetComponent<ChangeImgButton>().ChangeGray();
        }
    }

    public void GetRuby()
    {
        if (currentValue >= requie && currentStage < 5)
        {
            ani.Play();

            // Example: at stage 0 this pays 25, the stage becomes 1 and the row reloads from
            // GetAchivement(2, Id). Claiming stage 4 makes it 5 and switches to the completed
            // view.
            ScoreManager.staticScripts.UpdateRuby(rubyget[currentStage]);
            SoundScripts.Sound.PlayLvUpOk();
            currentStage++;

            if (currentStage >= 5)
            {
                JSONObject j = AchivementManager.staticScripts.GetAchivement(5, Id);
                InitStart(j);
            }
            else
            {
                JSONObject j1 = AchivementManager.staticScripts.GetAchivement(currentStage + 1, Id);
                InitStart(j1, currentStage, currentValue);
            }

            // Saved as a string, keyed by the achievement Id, after the row has been rebuilt.
            PlayerPrefs.SetString("AchivementStage" + Id, currentStage.ToString());
        }

    }

    public int GetStage()
    {
        return currentStage;
    }

}
