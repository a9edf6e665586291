/*
 * Shows the hero's name, level and damage, and sets up the level-up button's label, colour, cost
 * and damage gain from the values passed in and the player's coin.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HeroInfor : MonoBehaviour {

	public TextMeshProUGUI txtButton;
	public TextMeshProUGUI txtLevel;
	public TextMeshProUGUI txtDps;
	public TextMeshProUGUI txDps1;
	public TextMeshProUGUI txtCost;
	public Text txtNameOfMember;
	public GameObject ImgIcon;
	public ChangeImgButton BtLvUp;
	public GameObject coin;

	public void ShowName(HeroScripts hero)
	{
		txtNameOfMember.text = hero.NameMember;
	}

	// show common information
	public void ShowCommonInfor(HeroScripts hero)
	{
		txtNameOfMember.text = hero.NameMember;
	}

    // show hero personal information
    public void ShowLvUp(HeroScripts hero)
    {
        txtDps.text = ConvertToDisplay.ConvertDisplay(hero.GetDps) + " DMG";
        txtLevel.text = hero.GetLevel + string.Empty;
    }

	/// <summary>
	/// At max level the button reads "Max" and is grey. Otherwise the label is "Evolve" when Level
	/// + numberLvUp is an evolve level, and "Lv +n" otherwise. When affordable, the button turns
	/// pink for an evolve and green for a normal level-up, and it is grey whenever the cost exceeds
	/// the coin. Example: at Level 9 with numberLvUp 1 and an evolve row at 10, the label reads
	/// "Evolve".
	/// </summary>
	public void ShowCost(int Level,int lvMax,int numberLvUp,double cost,double dpsUp)
	{
		if (Level == lvMax) {
			txtButton.text = "Max";
			txDps1.text = string.Empty;
			coin.SetActive (false);
			BtLvUp.ChangeGray ();
		} else {
			int levelNext = Level + numberLvUp;
			if (GameManager.staticScripts.IsEvolve (levelNext)) {
				txtButton.text = "Evolve";
				if (cost <= ScoreManager.staticScripts.Coin) {
					BtLvUp.ChangePink ();
				}
			} else {
				txtButton.text = "Lv +" + numberLvUp;
				if (cost <= ScoreManager.staticScripts.Coin) {
					BtLvUp.ChangeGreen ();
				}
			}
			if (cost > ScoreManager.staticScripts.Coin) {
				BtLvUp.ChangeGray ();
			}
			txtCost.text = ConvertToDisplay.ConvertDisplay (cost);
			txDps1.text = "+" + ConvertToDisplay.ConvertDisplay (dpsUp) + " DMG";
			coin.SetActive (true);
		}
	}
}
