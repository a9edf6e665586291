/*
 * Fills one leaderboard row with rank, name and score, and shows the highlight image only for the
 * player's own entry. The rank gets a trailing period, so "3" shows as "3.".
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemRanking : MonoBehaviour {

    public Text txtNum;
    public Text txtName;
    public Text TxtScore;
    public GameObject img;

    public void SetText(string no, string name, string score, bool isMe)
    {
        if (isMe)
        {
            img.SetActive(true);
        }else
        {
            img.SetActive(false);
        }
        txtNum.text = no+".";
        txtName.text = name;
        TxtScore.text = score;
    }
	
}
