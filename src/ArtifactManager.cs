/*
 * Keeps the player's artifacts as ArtifactScripts objects under parentArtifact, built from master
 * JSON rows and saved in PlayerPrefs. InitStart must run first, since it sets the master tables
 * and sprites and loads the saved list. Draws pick a master row by weighted random. A row the
 * player lacks becomes a new artifact that is shown and saved, while an owned one is passed to
 * that artifact's DuplicateArtifact. GetValueArtifact sums a skill's value over every owned
 * artifact.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ArtifactManager : MonoBehaviour
{
	private const string keyArtifact = "Artifact";
    public GameObject pResult, artifact, parentArtifact, detailArtiface;
    public float costDevSpecial;
    public DevScripts devArtifact;
    private List<ArtifactScripts> lstArtifact;
    public static ArtifactManager staticScripts;
    private Sprite[] artItem,artItemDetail;
	private List<JSONObject> lstMasterArtifact = new List<JSONObject>();
	private List<JSONObject> lstMasterArtifactRarity = new List<JSONObject>();
	private List<JSONObject> lstTreasure = new List<JSONObject>();

	public List<ArtifactScripts> LstArt{
		get{return lstArtifact;}
	}

	void Awake(){
		staticScripts = this;
	}

    void Start()
    {
    }

	public void InitStart(List<JSONObject> lstmaster, List<JSONObject> lstmasterrarity, List<JSONObject> lsttreasure, Sprite[] item1, Sprite[] item2)
    {
        artItem = item1;
        artItemDetail = item2;
		lstMasterArtifact = lstmaster;
		lstMasterArtifactRarity = lstmasterrarity;
		lstTreasure = lsttreasure;
        LoadArtifact();
    }

    /// <summary>
    /// Detail sprites are named with a "G2_" prefix, so the name is prefixed before that search;
    /// null is returned when no sprite matches.
    /// </summary>
    public Sprite GetIconArtifact(bool isDetail, string name)
    {
        if (!isDetail)
        {
            foreach (Sprite go in artItem)
            {
                if (go.name == name)
                    return go;
            }
        }
        else
        {
		name = "G2_" + name;
            foreach (Sprite go in artItemDetail)
            {
                if (go.name == name)
                    return go;
            }
        }
        return null;
    }

    public void LoadArtifact()
    {
        // load data create and avdd to lstataiv
        lstArtifact = new List<ArtifactScripts>();
        if (PlayerPrefs.HasKey(keyArtifact))
        {
			string s = PlayerPrefs.GetString(keyArtifact);

            // SaveDataArtifact writes "#" before every entry, so element 0 is the empty text
            // before the first "#" and the loop starts at 1. Each entry's first three comma fields
            // are read as id, level and amount; for example "#3,2,1" gives id 3, level 2 and
            // amount 1.
            string[] arrArti = s.Split('#');
            for (int i = 1; i < arrArti.Length; i++)
            {
                int artifact_id = int.Parse(arrArti[i].Split(',')[0]);
                int lv = int.Parse(arrArti[i].Split(',')[1]);
                int amt = int.Parse(arrArti[i].Split(',')[2]);
                GameObject go = Instantiate(artifact);
                ArtifactScripts art = go.GetComponent<ArtifactScripts>();
                go.transform.parent = parentArtifact.transform;
                go.transform.localScale = Vector3.one;
				art.InitStart(GetMasterArtifact(artifact_id),  lv, amt);
                lstArtifact.Add(art);
            }
        }
    }
	
	private bool IsExistArtifact(JSONObject js)
	{
		// Column 0 of a master row holds the artifact id.
		int id = (int)js.list[0].n;
		foreach (ArtifactScripts art in lstArtifact)
		{
			if (art.ID == id)
			{
				return true;
			}
		}
		return false;
	}
	
	public void DevArtifact()
	{
		SoundScripts.Sound.PlayChange();
		// With enough rubies, the result panel opens and the cost is taken. A random value of 0
		// runs ShowDev(true), and any other value runs ShowDev(false). With too few rubies, the
		// shop and an alert are shown instead.
		if (ScoreManager.staticScripts.Ruby >= costDevSpecial)
		{
			SharonControl.staticScripts.OpenResultArtifact(true);
			ScoreManager.staticScripts.UpdateRuby(-costDevSpecial);
			int rate = Common.RandomInt(0,2);
			if (rate == 0)
			{
				devArtifact.ShowDev(true); // choice dev legend 1/2
			}
			else
			{
				devArtifact.ShowDev(false);
			}
		}
		else
		{
            UIManager.instance.ShowShop();
            GameManager.staticScripts.ShowAlert("not enough ruby");
		}
	}

	/// <summary>
	/// Keeps master rows with a positive weight in column 9 whose column 1 is 2 for a normal draw,
	/// or 3 otherwise, in parallel row and weight lists along with their total.
	/// </summary>
	public void DevNormal(bool isNormal)
	{
		// normal
		int _count = 0;
		List<JSONObject> lst1 = new List<JSONObject>();
		List<int> lst2 = new List<int>();
		foreach (JSONObject js in lstMasterArtifact)
		{
			if (isNormal)
			{
				if (js.list[9].n > 0 && js.list[1].n == 2)
				{
					int rate = (int)js.list[9].n;
						lst2.Add(rate);
						_count += rate;
						lst1.Add(js);
				}
			}
			else
			{
				if (js.list[9].n > 0 && js.list[1].n == 3)
				{
					int rate = (int)js.list[9].n;
					lst2.Add(rate);
					_count += rate;
					lst1.Add(js);
				}
			}
		}
		StartRandomArtifact(_count,lst1,lst2);
	}
	
	private void StartRandomArtifact(int count, List<JSONObject> lst, List<int> lst1)
	{
		JSONObject go = null;
		// Weights are summed in order, and the first row whose running sum exceeds the drawn value
		// wins; for weights 3 and 5 and a draw of 4, the sums are 3 then 8, so the second row is
		// picked.
		int _max = Common.RandomInt(0, count);
		int _add = 0;
		for (int i =0; i < lst1.Count; i++)
		{
			_add += lst1[i];
			if (_add > _max)
			{
				go = lst[i];
				break;
			}
		}
		if (IsExistArtifact(go))
		{
			DuplicateArtifact(go);
		}
		else
		{
			GetNewArtifact(go);
		}
	}
	
	private void DuplicateArtifact(JSONObject result)
	{	
		// sau khi random xong tien hanh insert
		// The id is rebuilt from the number's text, so it must be a whole number.
		int id = int.Parse(result.list[0].n.ToString());
		foreach (ArtifactScripts art in lstArtifact){
			if (art.ID == id)
			{
				art.DuplicateArtifact();
				break;
			}
		}
	}
	
	public void ShowDuplicate(ArtifactScripts artifact)
	{
		pResult.SetActive(true);
		pResult.GetComponent<ResultGaCha>().ShowResultDuplicate(artifact);
	}
	
	public void GetNewArtifact(JSONObject result)
	{
		GameObject go = Instantiate(artifact);
		ArtifactScripts art = go.GetComponent<ArtifactScripts>();
		
		AchivementManager.staticScripts.UpdateValueAchive(AchiveType.DevArtifact,1,true);
		
		go.transform.parent = parentArtifact.transform;
		go.transform.localScale = Vector3.one;
		// The artifact is added to the list before SaveDataArtifact runs, so it is included in the
		// save; it starts at level 1 with amount 1.
		lstArtifact.Add(art);
		art.InitStart(result, 1, 1);
        pResult.SetActive(true);
		pResult.GetComponent<ResultGaCha>().ShowResult(art);
		SaveDataArtifact();
	}
	public void SaveDataArtifact()
	{
		// Each entry is prefixed with "#" to match the split in LoadArtifact; an empty list saves
		// an empty string.
		string s = string.Empty;
		foreach (ArtifactScripts art in lstArtifact)
		{
			s += "#"+art.GetData();
		}
            PlayerPrefs.SetString(keyArtifact, s);
	}
    public void ShowDetailArtifact(ArtifactScripts go)
	{
		detailArtiface.GetComponent<DetailArtifact>().ShowDetail(go);
	}

	public float GetValueArtifact(SkillType type)
	{
		float value = 0;
		foreach (ArtifactScripts art in lstArtifact)
		{
			value += art.GetValueSkill(type);
		}
		return value;
	}
	
	/// <summary>
	/// Clears the objects and the list but leaves the saved PlayerPrefs data unchanged.
	/// </summary>
	public void DestroyAllArtiface()
	{
		foreach (ArtifactScripts art in lstArtifact)
		{
			Destroy(art.gameObject);
		}
		lstArtifact.Clear();
	}
	/// <returns>The lv max of rarity.</returns>
	/// <param name="rarity">Rarity.</param>
	public JSONObject GetLvMaxOfRarity(int rarity)
	{
		// Linear search on column 0 that returns null when no row matches.
		foreach (JSONObject js in lstMasterArtifactRarity)
		{
			if (js.list[0].n == rarity){
				return js;
			}
		}
		return null;
	}
	public JSONObject GetMasterArtifact(int id)
	{
		foreach (JSONObject js in lstMasterArtifact)
		{
			if (js.list[0].n == id){
				return js;
			}
		}
		return null;
	}
	public JSONObject GetTreasure(int stage){
		JSONObject _result = null;
		int _count = 0;
		List<int> lst1 = new List<int>();
		List<JSONObject> lst2 = new List<JSONObject>();
		foreach (JSONObject js in lstTreasure){
			// A treasure row is eligible when its weight in column 2 is positive and its column 3
			// value is at most the stage; column 1 holds the master artifact id.
			if (js.list[2].n > 0 && js.list[3].n <= stage){
				int rate = int.Parse(js.list[2].n.ToString());
				lst1.Add(rate);
				_count += rate;
				lst2.Add(js);
			}
		}
		int _max = Common.RandomInt(0, _count);
		int _temp = 0;
		for (int i=0; i < lst1.Count; i++){
			_temp += lst1[i];
			if (_temp > _max){
				_result = GetMasterArtifact((int) lst2[i].list[1].n);
				break;
			}
		}
		// Returns null when nothing was picked or the artifact is already owned.
		if (_result != null && !IsExistArtifact(_result))
		{
			return _result;
		}
		return null;

	}
	
	/// <summary>
	/// Builds an artifact from a row returned by GetTreasure along the same path as GetNewArtifact,
	/// including the achievement update and the save.
	/// </summary>
	public void ShowTreasure(JSONObject result)
	{
		GameObject go = Instantiate(artifact);
		ArtifactScripts art = go.GetComponent<ArtifactScripts>();
		
		AchivementManager.staticScripts.UpdateValueAchive(AchiveType.DevArtifact,1,true);
		
		go.transform.parent = parentArtifact.transform;
		go.transform.localScale = Vector3.one;
		lstArtifact.Add(art);
		art.InitStart(result, 1, 1);
		pResult.SetActive(true);
		pResult.GetComponent<ResultGaCha>().ShowResult(art);
		SaveDataArtifact();
	}
}
