/*
 * Loads the game's JSON master tables and sprite sheets from Resources, then owns the party: it
 * restores hired members from the comma-separated "Hire" preference, unlocks the next hireable
 * slot, and sums damage and skill values for the hero and members. Awake fills every master list
 * first, so Start can hand them to the artifact, achievement and score managers before members and
 * the hero are initialised. Other scripts reach it through staticScripts and query the evolve,
 * skill and character tables by id or level. ReturnGame and ResetGame cascade a reset through the
 * other managers and clear the saved hire list.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

    /// <summary>
    /// Every member slot in the scene, in hire order; index i here lines up with index i in
    /// lstItemMember, and HireNextMember relies on that.
    /// </summary>
    public List<PartyMember> lstMember = new List<PartyMember>();
    /// <summary>
    /// Only the members actually hired; GetMemberDps sums this list, not lstMember.
    /// </summary>
    public List<PartyMember> lstHire = new List<PartyMember>(); // list member hire
    public HeroScripts hero; // script hero
    public GameObject detailMember;
    /// <summary>
    /// Number of members hired so far; it is also the index of the next slot to unlock.
    /// </summary>
    int countMember;

    /// <summary>
    /// Coin amount granted by DebugFunction.
    /// </summary>
    public const double maxValue = 1e+184;
    List<JSONObject> lstMasterCharacterData = new List<JSONObject>();
    List<JSONObject> lstMasterMemberSkillLvUp = new List<JSONObject>();
    List<JSONObject> lstMasterSkill = new List<JSONObject>();
    List<JSONObject> lstMasterSkillMember = new List<JSONObject>();
    List<JSONObject> lstMasterArtifact = new List<JSONObject>();
    List<JSONObject> lstMasterArtifactRarity = new List<JSONObject>();
    /// <summary>
    /// Evolve rows: column 0 is the evolve level, column 1 the damage rate, column 2 the cost rate,
    /// and columns from 3 on hold hero skill values read by GetSkillValueHero.
    /// </summary>
    List<JSONObject> lstMasterEvolveMember = new List<JSONObject>();
    List<JSONObject> lstMasterAchivement = new List<JSONObject>();
	List<JSONObject> lstLanguage = new List<JSONObject>();
    List<JSONObject> lstTreasure = new List<JSONObject>();

    /// <summary>
    /// Assigned in Start, not Awake.
    /// </summary>
    public static GameManager staticScripts;
    public GameObject Alert;

    public Transform GameLeft;
    public Transform GameRight;
    public Transform posTop;
    public Transform posBot;

    public List<GameObject> lstItemMember = new List<GameObject>();

    Sprite[] artItem;
    Sprite[] artItemDetail;
    Sprite[] ItemShare;

    /// <summary>
    /// Set once Start has finished; the UpdateSkill and UpdateHeroSkill calls do nothing until
    /// then.
    /// </summary>
    bool _initAll;
    void Awake()
    {
        LoadData();
    }

    /// <summary>
    /// Each resource is parsed as one JSON array, and each element is stored as a row in its master
    /// list. The commonText rows are kept only long enough to pass to ChangeLang.Init together with
    /// the language rows.
    /// </summary>
    void LoadData()
    {
        lstHire = new List<PartyMember>();
        TextAsset txt = Resources.Load("mastercharacternew") as TextAsset;
        JSONObject j = new JSONObject(txt.text);
        for (int i = 0; i < j.list.Count; i++)
        {
            JSONObject jj = j.list[i];
            lstMasterCharacterData.Add(jj);
        }

        TextAsset txt1 = Resources.Load("master_skill_levelup") as TextAsset;
        JSONObject j1 = new JSONObject(txt1.text);
        for (int i = 0; i < j1.list.Count; i++)
        {
            JSONObject jj = j1.list[i];
            lstMasterMemberSkillLvUp.Add(jj);
        }

        TextAsset txt2 = Resources.Load("master_skill") as TextAsset;
        JSONObject j2 = new JSONObject(txt2.text);
        for (int i = 0; i < j2.list.Count; i++)
        {
            JSONObject jj = j2.list[i];
            lstMasterSkill.Add(jj);
        }

        TextAsset txt3 = Resources.Load("master_skill_member") as TextAsset;
        JSONObject j3 = new JSONObject(txt3.text);
        for (int i = 0; i < j3.list.Count; i++)
        {
            JSONObject jj = j3.list[i];
            lstMasterSkillMember.Add(jj);
        }

        TextAsset txt4 = Resources.Load("master_artifact") as TextAsset;
        JSONObject j4 = new JSONObject(txt4.text);
        for (int i = 0; i < j4.list.Count; i++)
        {
            JSONObject jj = j4.list[i];
            lstMasterArtifact.Add(jj);
        }

        TextAsset txt5 = Resources.Load("master_artifact_rarity") as TextAsset;
        JSONObject j5 = new JSONObject(txt5.text);
        for (int i = 0; i < j5.list.Count; i++)
        {
            JSONObject jj = j5.list[i];
            lstMasterArtifactRarity.Add(jj);
        }

        TextAsset txt6 = Resources.Load("evolveMember") as TextAsset;
        JSONObject j6 = new JSONObject(txt6.text);
        for (int i = 0; i < j6.list.Count; i++)
        {
            JSONObject jj = j6.list[i];
            lstMasterEvolveMember.Add(jj);
        }

        TextAsset txt7 = Resources.Load("masterAchivement") as TextAsset;
        JSONObject j7 = new JSONObject(txt7.text);
        for (int i = 0; i < j7.list.Count; i++)
        {
            JSONObject jj = j7.list[i];
            lstMasterAchivement.Add(jj);
        }


        TextAsset txt9 = Resources.Load("textingame") as TextAsset;
        JSONObject j9 = new JSONObject(txt9.text);
        for (int i = 0; i < j9.list.Count; i++)
        {
            JSONObject jj = j9.list[i];
            lstLanguage.Add(jj);
        }

        TextAsset txt10 = Resources.Load("treasure") as TextAsset;
        JSONObject j10 = new JSONObject(txt10.text);
        for (int i = 0; i < j10.list.Count; i++)
        {
            JSONObject jj = j10.list[i];
            lstTreasure.Add(jj);
        }


		List<JSONObject> lstCommonText = new List<JSONObject> ();
		TextAsset txt8 = Resources.Load("commonText") as TextAsset;
		JSONObject j8 = new JSONObject(txt8.text);
		for (int i = 0; i < j8.list.Count; i++)
		{
			JSONObject jj = j8.list[i];
			lstCommonText.Add(jj);
		}

		artItemDetail = Resources.LoadAll<Sprite> ("Artifact/G2");
        artItem = Resources.LoadAll<Sprite>("main_menu/main_menu_screen");
		ItemShare = Resources.LoadAll<Sprite> ("ItemShare/C1C2D1D2D3K1I1");

		ChangeLang.Init (lstLanguage, lstCommonText);
    }

	/// <summary>
	/// Linear search by sprite name; returns null if no sprite in the sheet matches.
	/// </summary>
	public Sprite GetItemShare(string name)
	{
		foreach (Sprite s in ItemShare) {
			if (s.name == name) {
				return s ;
			}
		}
		return null;
	}

    /// <summary>
    /// Order matters: the managers receive the master lists that Awake loaded, members are restored
    /// before the hero, and _initAll is raised only just before the first full UpdateSkill, so
    /// damage is computed once everyone exists.
    /// </summary>
    void Start () {
        staticScripts = this;

        ScoreManager.staticScripts.InitStart();
        ArtifactManager.staticScripts.InitStart(lstMasterArtifact, lstMasterArtifactRarity, lstTreasure, artItem, artItemDetail);
        AchivementManager.staticScripts.InitStart(lstMasterAchivement);

        LoadMember();

        hero.InitStart(GetMasterCharacterData("1"));

        CreateBox.staticScripts.StartCreateBox();
        _initAll = true;
        UpdateSkill();
    }

    /// <summary>
    /// Every slot is first initialised as not hired (true). Then each non-empty id in the saved
    /// "Hire" string is matched to a slot, re-initialised as hired (false), and counted. Slots
    /// after index countMember are hidden, while the slot at countMember stays visible as the next
    /// one to hire. Example: with two ids saved and five item slots, slots 0 and 1 are hired, slot
    /// 2 stays active, and slots 3 and 4 are hidden.
    /// </summary>
    void LoadMember()
    {
        foreach (PartyMember p in lstMember)
        {
            p.InitStart(GetMasterCharacterData(p.MemberId), true);
        }
        countMember = 0;
        if(PlayerPrefs.HasKey("Hire"))
        {
            string save = PlayerPrefs.GetString("Hire");
            string[] memberId = save.Split(',');
            foreach (string m in memberId)
            {
                if(m.Length > 0)
                {
                    foreach (PartyMember p in lstMember)
                    {
                        if(p.MemberId == m)
                        {
                            p.gameObject.SetActive(true);
                            p.InitStart(GetMasterCharacterData(p.MemberId),false);
                            lstHire.Add(p);
                            countMember++;
                            break;
                        }
                    }
                }
            }
        }
        if(countMember < lstItemMember.Count)
        {
            for (int i = countMember+1; i < lstItemMember.Count; i++)
            {
                lstItemMember[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Scans the evolve rows from last to first and returns the damage rate of the first row whose
    /// level is at or below the given level, or 1 if none is. Example: with rows at 10 and 25,
    /// level 30 gets row 25's rate, level 12 gets row 10's rate, and level 5 gets 1.
    /// </summary>
    public float GetEvolveDpsRate(int level)
    {
        for (int i = lstMasterEvolveMember.Count-1; i >=0; i--)
        {
            int lvevo = (int)lstMasterEvolveMember[i].list[0].n;
            if (level >= lvevo)
            {
                return lstMasterEvolveMember[i].list[1].n;
            }
        }
        return 1;
    }

    /// <summary>
    /// Matches the level just before an evolve level, so the rate applies to the level-up that
    /// reaches the evolve. Example: a row at level 10 supplies its cost rate for level 9. If
    /// nothing matches, it returns 1.
    /// </summary>
    public float GetEvolveCostRate(int level)
    {
        foreach(JSONObject j in lstMasterEvolveMember)
        {
            int lvevo = (int)j.list[0].n - 1;
            if (lvevo == level)
            {
                return j.list[2].n;
            }
        }
        return 1;
    }

    /// <summary>
    /// Returns one less than the first evolve level above the given level. Example: with rows at 10
    /// and 25, level 12 returns 24. Past the last row it returns 4999.
    /// </summary>
    public int GetLevelEvolveNextMember(int level)
    {
        for (int i = 0; i<lstMasterEvolveMember.Count; i++)
        {
            int lvevo = (int)lstMasterEvolveMember[i].list[0].n;
            if (level < lvevo)
            {
                return lvevo -1;
            }
        }
        return 4999;
    }

    /// <summary>
    /// True only when the level exactly equals an evolve level.
    /// </summary>
    public bool IsEvolve(int level)
    {
        foreach (JSONObject j in lstMasterEvolveMember)
        {
            int lvevo = (int)j.list[0].n;
            if (level == lvevo)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same backward scan as GetEvolveDpsRate, but it reads column skillId + 2, so skillId 1 reads
    /// column 3. If no row is reached, it returns 0.
    /// </summary>
    public float GetSkillValueHero(int level,int skillId)
    {
        for (int i = lstMasterEvolveMember.Count - 1; i >= 0; i--)
        {
            if(level >= int.Parse( lstMasterEvolveMember[i].list[0].n.ToString()))
            {
                return lstMasterEvolveMember[i].list[skillId + 2].n;
            }
        }
        return 0;
    }

    // lay data member theo id
    public JSONObject GetMasterCharacterData(string id)
    {
        foreach (JSONObject j in lstMasterCharacterData)
        {
            if (j.list[0].n.ToString() == id)
            {
                return j;
            }
        }
        return null;
    }

    /// <summary>
    /// Looks up by member id in column 1, the second column; returns null when nothing matches.
    /// </summary>
    public JSONObject GetSkillMember(string idmember)
    {
        foreach (JSONObject j in lstMasterSkillMember)
        {
            if (j.list[1].n.ToString() == idmember)
            {
                return j;
            }
        }
        return null;
    }

    /// <summary>
    /// Compares against the numeric id column directly; returns null when nothing matches.
    /// </summary>
    public JSONObject GetSkill(int idskill)
    {
        foreach (JSONObject j in lstMasterSkill)
        {
            if (j.list[0].n == idskill)
            {
                return j;
            }
        }
        return null;
    }

    /// <summary>
    /// Skill level-up rows hold the skill level in column 0 and the required member level in column
    /// 1. This returns the member level for an exact skill level, or 0 if there is none.
    /// </summary>
    public int GetLvMemberWithSkillLevel(int lvSkill)
    {
        int r = 0;
        for (int i = 0; i < lstMasterMemberSkillLvUp.Count; i++)
        {
            if (lvSkill == int.Parse( lstMasterMemberSkillLvUp[i].list[0].n.ToString()))
            {
                r = int.Parse(lstMasterMemberSkillLvUp[i].list[1].n.ToString());
                return r;
            }
        }
        return r;
    }

    /// <summary>
    /// Scans every row and keeps the last one whose required member level is at or below the given
    /// level, so with rows in ascending order it gives the highest skill level reached. Example:
    /// with rows (1, 10) and (2, 25), level 30 gives 2 and level 5 gives 0.
    /// </summary>
    public int GetSkillLvOfMember(int levelOfMember)
    {
        int r = 0;
        for (int i = 0; i < lstMasterMemberSkillLvUp.Count; i++)
        {
            if (levelOfMember >= lstMasterMemberSkillLvUp[i].list[1].n)
            {
                r = int.Parse(lstMasterMemberSkillLvUp[i].list[0].n.ToString());
            }
        }
        return r;
    }

    /// <summary>
    /// Appends the id to the saved comma list, then unlocks the slot at the new countMember index
    /// as the next hire candidate and hides every slot after it. When countMember reaches the slot
    /// count, nothing further is unlocked.
    /// </summary>
    public void HireNextMember(PartyMember member)
    {
        // save
        string save = string.Empty;
        if(PlayerPrefs.HasKey("Hire"))
        {
            save = PlayerPrefs.GetString("Hire") ;
            save = save + "," + member.MemberId;
            PlayerPrefs.SetString("Hire", save);

        }else
        {
            save = member.MemberId;
            PlayerPrefs.SetString("Hire", save);
        }

        lstHire.Add(member);
        countMember++;
        if (countMember < lstItemMember.Count)
        {
            string memberid = lstMember[countMember].MemberId;
            lstItemMember[countMember].SetActive(true);
            lstMember[countMember].InitStart(GetMasterCharacterData(memberid), true);
            for (int i = countMember + 1; i < lstItemMember.Count; i++)
            {
                lstItemMember[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sums the skill across every slot in lstMember, hired or not, plus artifacts.
    /// </summary>
    public float GetValueSkill(SkillType type)
    {
        float r = 0;
        foreach (PartyMember p in lstMember)
        {
            r += p.GetValueSkill(type);
        }
        r += ArtifactManager.staticScripts.GetValueArtifact(type);
        return r;
    }


    /// <summary>
    /// Same sum, but member1's own contribution is replaced by value1, so a change to one member
    /// can be previewed without applying it.
    /// </summary>
    public float GetValueSkillTemp(SkillType type,PartyMember member1, float value1)
    {
        float r = 0;
        foreach (PartyMember p in lstMember)
        {
            if (p != member1)
            {
                r += p.GetValueSkill(type);
            }
        }
        r += ArtifactManager.staticScripts.GetValueArtifact(type);
        r += value1;
        return r;
    }

    public double GetMemberDps()
    {
        double r = 0;
        foreach (PartyMember p in lstHire)
        {
            r += p.GetDps;
        }
        return r;
    }

    public double GetDpsHero()
    {
        return hero.GetDps;
    }

    // stop member dame
    public void StopMember()
    {
        foreach (PartyMember p in lstMember)
        {
            p.gameObject.GetComponent<AniPartyMember>().StartAttack(false);
        }
    }


    /// <summary>
    /// Resets run in this order: score with the return value, then members, hero, boxes, coins,
    /// post, time and ranking. The return count achievement is recorded first.
    /// </summary>
    public void ReturnGame(float returnvalue)
    {
        // save chi số của player
        AchivementManager.staticScripts.UpdateValueAchive(AchiveType.ReturnTimes, 1, true);
        // return game
        ScoreManager.staticScripts.ReturnGame(returnvalue);
        ReturnAllMember();
        hero.ReturnGame();
        CreateBox.staticScripts.ReturnGame();
        PoolCoin.staticScripts.ReturnGame();
        PostScripts.staticScripts.ReturnGame();
        GetTimeNTP.staticScripts.ReturnGame();
        RankingScripts.staticScript.ReturnGame();
    }

    /// <summary>
    /// Every slot is reset, then slot 0 is made the hire candidate again. Clearing lstHire,
    /// countMember and the "Hire" key together keeps the saved list in step with memory.
    /// </summary>
    void ReturnAllMember()
    {
        foreach (PartyMember p in lstMember)
        {
            p.ReturnGame();
        }
        string memberid = lstMember[0].MemberId;
        lstMember[0].InitStart(GetMasterCharacterData(memberid), true);
        lstItemMember[0].SetActive(true);
        lstHire.Clear();
        countMember = 0;
        PlayerPrefs.DeleteKey("Hire");
    }

    public void ShowAlert(string s)
    {
        Alert.GetComponent<AlertScripts>().SetText(s);
        Alert.SetActive(true);
    }

    // debug
    public void DebugFunction()
    {
        ScoreManager.staticScripts.UpdateCoin(maxValue);
        ScoreManager.staticScripts.UpdateIron(100);
        ScoreManager.staticScripts.UpdateRuby(9999);
    }

    // show detail memmber
    public void ShowDetailMember(PartyMember member)
    {
        detailMember.GetComponent<DetailMember>().ShowDetail(member);
    }

    // reset game
    public void ResetGame()
    {
        PlayerPrefs.DeleteAll();
        ScoreManager.staticScripts.UpdateRuby(-ScoreManager.staticScripts.Ruby);
        ScoreManager.staticScripts.UpdateIron(-ScoreManager.staticScripts.Iron);
        SharonControl.staticScripts.ReturnGame();
        ReturnGame(0);
        ArtifactManager.staticScripts.DestroyAllArtiface();
    }

    public void UpdateHeroSkill()
    {
        if (_initAll)
        {
            hero.UpdateDps();
        }
    }

    /// <summary>
    /// Recomputes damage for every member except member1, then for the hero.
    /// </summary>
    public void UpdateSkill(PartyMember member1)
    {
        if (_initAll)
        {
            foreach (PartyMember p in lstMember)
            {
                if (p != member1)
                {
                    p.UpdateDps();
                }
            }
            hero.UpdateDps();
        }
    }

    public void UpdateSkill()
    {
        if (_initAll)
        {
            foreach (PartyMember p in lstMember)
            {
                p.UpdateDps();
            }
            hero.UpdateDps();
        }
    }
}
