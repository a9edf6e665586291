/*
 * Shows one store offer and forwards purchases. Init sets the icon, the price prefixed with "$"
 * and the ruby amount; for a positive bonus it also shows the bonus percentage with the sale
 * badges, then remembers the store id. BuyRuby hands that id and the row's animation to the shop
 * singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemShop : MonoBehaviour {

    string idstore;

    public Image icon;
    public TextMeshProUGUI txtCost;
    public ImageTextScripts txtRubyGet;
    public TextMeshProUGUI txtBonus;

    public GameObject iconSale;
    public GameObject iconRuby;
    public GameObject lbSale;
    public Animation ani;

    private string s = "$";
    private string s1 = "%";

    void Start () {
	
	}

    public void Init(string cost,int ruby, int bonus,string id,Sprite ic)
    {
        icon.sprite = ic;
        txtCost.text = s+cost;
        txtRubyGet.SetText(ruby.ToString());
        // A zero or negative bonus hides the percentage and all three sale markers.
        if (bonus > 0)
        {
            txtBonus.text = bonus + s1;
            txtBonus.gameObject.SetActive(true);
            iconSale.SetActive(true);
            iconRuby.SetActive(true);
            lbSale.SetActive(true);
        }else
        {
            txtBonus.gameObject.SetActive(false);
            iconSale.SetActive(false);
            iconRuby.SetActive(false);
            lbSale.SetActive(false);
        }
        idstore = id;
    }

    public void BuyRuby()
    {
        ShopScripts.instance.BuyItem(idstore, ani);
    }
   
}
