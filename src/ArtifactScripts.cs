/*
 * Drives one artifact row in a list. InitStart reads the artifact's stats from a JSON row,
 * subscribes to language and iron events, and fills the labels. A level-up spends iron through
 * ScoreManager, a duplicate raises the copy count, and both then recompute the two effect values,
 * refresh GameManager's skills and save through ArtifactManager. GetValueSkill lets other code add
 * up this artifact's bonus for a skill type, and GetData gives its id, level and copy count as
 * comma-separated text. InitStart must run first: it sets every stat field and adds the event
 * handlers that OnDestroy removes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArtifactScripts : MonoBehaviour
{
    public Text txtName;
    public ImageTextScripts txtLv;
    public Text txtEffect1;
    public Text txtEffect2;
    public TMPro.TextMeshProUGUI txtCost;
    public TMPro.TextMeshProUGUI txtButton;
    public TMPro.TextMeshProUGUI txtNum;

    public ChangeImgButton BtLvUp;
    public Image Icon;

    public GameObject itemIron;

    private int atifactId;
    private string name;
    private int level;
    private int rarity;
    private int type1;
	private float valueBase1;
	private float valueRate1;
    private int type2;
	private float valueBase2;
	private float valueRate2;
    private int numOfArtifact;
    private string artifactImage;
	private bool _isLvMax;
    private float value1;
    private float value2;
    private string nameEffect1;
    private string nameEffect2;
    private int levelMax;
    private int costIron;
    public Sprite sprite1;
    public Sprite sprite2;
    public Sprite sprite3;
    public Image imgBg;
    public Animation ani;

    public bool IsLevelMax { get { return _isLvMax; } }
    public int ID { get { return atifactId; } }
    public string ArtifactName { get { return name; } }
    public int Rarity { get { return rarity; } }
    public int Level { get { return level; } }
    public int NumOfArtifact { get { return numOfArtifact; } }
    public float Value1 { get { return value1; } }
    public float Value2 { get { return value2; } }

    public string Effect1 { get { return nameEffect1; } }
    public string Effect2 { get { return nameEffect2; } }
    public string ArtifactIcon { get { return artifactImage; } }
	/// <summary>
	/// Set by ShowInfoButton and cleared by LevelUp, so further LevelUp calls do nothing until
	/// ShowInfoButton runs again, for example on the next iron change.
	/// </summary>
	private bool _isready;
	// Use this for initialization
	void Start()
	{

	}

    void OnDestroy()
    {
        ChangeLang.OnChangeLanguage -= HandleOnChangeLanguage;
        ScoreManager.OnChangeIron -= HandleOnChangeIron;
    }

    void HandleOnChangeIron(double iron) {
        ShowInfoButton(iron);
    }



    /// <summary>
    /// Only the translated name and effect labels change here; the numeric values stay the same and
    /// are just redrawn with the new wording.
    /// </summary>
    void HandleOnChangeLanguage(int id) {
        name = ChangeLang.GetText(Common.Artifact_Id, atifactId.ToString());
        txtName.text = name;
        GetInfoEffect(type1, type2);
        ShowValue();
    }

    /// <summary>
    /// An effect type of 0 means the slot is empty, so its label becomes an empty string.
    /// </summary>
    void GetInfoEffect(int type1, int type2) {
        if (type1 != 0) {
            nameEffect1 = ChangeLang.GetText(Common.Effect_Type_Id, type1.ToString());
        }
        else {
            nameEffect1 = string.Empty;
        }

        if (type2 != 0) {
            nameEffect2 = ChangeLang.GetText(Common.Effect_Type_Id, type2.ToString());
        }
        else {
            nameEffect2 = string.Empty;
        }
    }

    /// <summary>
    /// Row layout: 0 id, 1 rarity, 2 and 5 effect types, 3 and 6 base values, 4 and 7 per-level
    /// rates, 8 icon name. levelart is the stored level and num is the stored copy count.
    /// </summary>
    public void InitStart(JSONObject js, int levelart, int num)
    {
        atifactId = (int)js.list[0].n;
        rarity = (int)js.list[1].n;
        type1 = (int)js.list[2].n;
        valueBase1 = js.list[3].n;
        valueRate1 = js.list[4].n;
        type2 = (int)js.list[5].n;
        valueBase2 = js.list[6].n;
        valueRate2 = js.list[7].n;
        artifactImage = js.list[8].str;
        ChangeLang.OnChangeLanguage += HandleOnChangeLanguage;
        ScoreManager.OnChangeIron += HandleOnChangeIron;

        name = ChangeLang.GetText(Common.Artifact_Id, atifactId.ToString());
        txtName.text = name;
        Icon.sprite = ArtifactManager.staticScripts.GetIconArtifact(false, artifactImage);
        GetInfoEffect(type1, type2);
        // The level cap for this rarity comes from the second entry of the rarity row that
        // ArtifactManager returns.
        JSONObject json = ArtifactManager.staticScripts.GetLvMaxOfRarity(rarity);
        levelMax = Common.JsonObjectToInt(json.list[1]);
        numOfArtifact = num;
        level = levelart;
        // costIron always holds the price of going from the current level to the next one.
        costIron = CalCostLvUp(level);
        ShowInfoButton(ScoreManager.staticScripts.Iron);
        CalculaterValue();
        
    }

    /// <summary>
    /// The button turns green only while below the cap and when iron covers the cost; at the cap it
    /// stays gray and the cost badge is hidden.
    /// </summary>
    void ShowInfoButton(double iron) {
        if (level < levelMax)
        {
            if (costIron <= iron) {
                BtLvUp.ChangeGreen();
            }
            else {
                BtLvUp.ChangeGray();
            }
            itemIron.SetActive(true);
            txtCost.text = costIron.ToString();
            txtButton.text = "Lv Up";
        }
        else {
            BtLvUp.ChangeGray();
            itemIron.SetActive(false);
        }
        _isready = true;
    }

    /// <summary>
    /// Each value grows linearly with level, then gains 10% per extra copy. Example: base 5, rate
    /// 1, level 3, 2 copies gives 5 + 1*2 = 7, then 7 * 1.1 = 7.7.
    /// </summary>
    void CalculaterValue() {
        value1 = valueBase1 + valueRate1 * (level - 1);
        value2 = valueBase2 + valueRate2 * (level - 1);
        value1 = value1 * (1f + (numOfArtifact - 1) * 0.1f);
        value2 = value2 * (1f + (numOfArtifact - 1) * 0.1f);
        // UpdateSkill is called after both values are stored.
        GameManager.staticScripts.UpdateSkill();
        ShowValue();
    }

    void ShowValue() {
        if (value1 != 0) {
            txtEffect1.text = Common.ConvertText(nameEffect1, value1);
        }
        else {
            txtEffect1.text = string.Empty;
        }

        if (value2 != 0)
        {
            txtEffect2.text = Common.ConvertText(nameEffect2, value2);
        }
        else
        {
            txtEffect2.text = string.Empty;
        }
        txtLv.SetText(level.ToString());
        txtNum.text = numOfArtifact.ToString();
        SetRarity(rarity);
    }

    void SetRarity(int ra) {
        if (ra == 1) {
            imgBg.sprite = sprite1;
        }
        else if (ra == 2) {
            imgBg.sprite = sprite2;
        }
        else {
            imgBg.sprite = sprite3;
        }
    }
    public void DuplicateArtifact()
    {
        numOfArtifact++;
        CalculaterValue();
        ArtifactManager.staticScripts.SaveDataArtifact();
        ArtifactManager.staticScripts.ShowDuplicate(this);
    }

    /// <summary>
    /// Cost is floor(lv * 1.126^(lv-1)). Example: lv 1 gives 1; lv 3 gives 3 * 1.2679 = 3.80,
    /// floored to 3.
    /// </summary>
    int CalCostLvUp(int lv) {
        float cost = lv * Mathf.Pow(1.126f, lv - 1);
        cost = Mathf.Floor(cost);
        return (int)cost;
    }

    public void LevelUp() {

        // A level-up needs room below the cap, a refreshed button state and enough iron for the
        // current price.
        if (level < levelMax && _isready && costIron <= ScoreManager.staticScripts.Iron) {
            ani.Play();
            SoundScripts.Sound.PlayLvUpOk();
            _isready = false;
            level++;
            // The old price is kept because the player pays for the level just bought, while
            // costIron moves on to the next level's price.
            int tmp = costIron;
            costIron = CalCostLvUp(level);
            ScoreManager.staticScripts.UpdateIron(-tmp);
            CalculaterValue();
            ArtifactManager.staticScripts.SaveDataArtifact();
        }
        
    }

    /// <summary>
    /// If both slots share the requested type, their values are added together; if neither matches,
    /// the result is 0.
    /// </summary>
    public float GetValueSkill(SkillType type) {
        float result = 0;
        if ((int)type == type1) {
            result += value1;
        }
        if ((int)type == type2) {
            result += value2;
        }
        return result;
    }

    public string GetData() {
        string str = atifactId + "," + level + "," + numOfArtifact;
        return str;
    }

    public void ShowDetail() {
        SoundScripts.Sound.PlayChange();
        ArtifactManager.staticScripts.ShowDetailArtifact(this);
    }

}
