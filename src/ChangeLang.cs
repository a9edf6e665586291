/*
 * Holds the current language column and the loaded text tables as static state shared by all
 * callers. Awake picks the column from PlayerPrefs, or from the system language on first run, and
 * saves it. Init supplies the tables, and GetText and GetCommon look up rows by id. ChangeLanguage
 * stores a new column and raises OnChangeLanguage so subscribers redraw.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeLang : MonoBehaviour
{
    public delegate void OnChangeLang(int id);
    public static event OnChangeLang OnChangeLanguage;
    /// <summary>
    /// A column index into language rows; GetCommon reads the common table two columns to the left.
    /// </summary>
    static int idlanguage;
    static List<JSONObject> lstLanguage = new List<JSONObject>();
    static List<JSONObject> lstCommonText = new List<JSONObject>();
    void Awake()
    {
        if (PlayerPrefs.HasKey(Common.KeyStoreLanguage))
        {
            idlanguage = PlayerPrefs.GetInt(Common.KeyStoreLanguage);
        }
        else
        {
            // Vietnamese maps to column 5; Japanese and every other system language use column 3.
            if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                idlanguage = 3;
            }
            else if (Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                idlanguage = 5;
            }
            else
            {
                idlanguage = 3;
            }
            PlayerPrefs.SetInt(Common.KeyStoreLanguage,idlanguage);
        }
    }

    public static void Init(List<JSONObject> lst,List<JSONObject> lstCommon) {
        lstLanguage = lst;
        lstCommonText = lstCommon;
    }

    public void ChangeLanguage(int id)
    {
        // With no subscribers the call does nothing, and the chosen language isn't saved either.
        if (OnChangeLanguage != null)
        {
            SoundScripts.Sound.PlayChange();
            idlanguage = id;
            PlayerPrefs.SetInt(Common.KeyStoreLanguage, idlanguage);
            OnChangeLanguage(id);
        }
    }

    public static string GetText(string column,string id)
    {
        foreach (JSONObject js in lstLanguage)
        {

            // A row matches on column name (entry 1) and on the number in entry 2 as text. The
            // first match wins, and escaped \n and \" become real characters. No match returns an
            // empty string.
            if (id == js.list[2].n.ToString() && column == js.list[1].str)
            {
                string str = js.list[idlanguage].str;
                str = str.Replace("\\n", "\n");
                str = str.Replace("\\\"", "\"");
                return str;
            }
        }
        return string.Empty;
    }

    public static string GetCommon(string id)
    {

        // Example: language column 3 reads common-table column 1.
        int x = idlanguage -2;
        foreach (JSONObject js in lstCommonText)
        {

            if (id == js.list[0].n.ToString())
            {
                string str = js.list[x].str;
                str = str.Replace("\\n", "\n");
                str = str.Replace("\\\"", "\"");
                return str;
            }
        }
        return string.Empty;
    }

    public static int GetIdLanguage() {
        return idlanguage;
    }

    public static string GetTitle() {
        if (idlanguage == 3)
        {
            return "進め！ユグドラ探検隊";
        }
        else {
            return "Terra Caravan";
        }
    }
}
