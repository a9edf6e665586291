/*
 * Builds the shop entries from parallel inspector lists and sells them through
 * UM_InAppPurchaseManager. Start fills each ItemShop from the same index of lstCost, lstValueGet,
 * lstBonus, lstId and lstIcon, then initializes billing and subscribes the two handlers. BuyItem
 * starts a purchase only after billing has connected and while no purchase is pending. The
 * purchase handler awards ruby for the matching id and reopens buying.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShopScripts: MonoBehaviour
{
	public static ShopScripts instance;

	public TapjoyScripts tapjoyObject;




	bool _connect;






	public List<string> lstId = new List<string>();
	public List<int> lstValueGet = new List<int>();





	public List<ItemShop> lstItemShop = new List<ItemShop>();
	public List<float> lstCost = new List<float>();

	public List<int> lstBonus = new List<int>();
	public List<Sprite> lstIcon = new List<Sprite>();


	bool _complete = true;


	void Start ()
	{

		instance = this;
		_connect = false;

		// Every parallel list must have at least as many entries as lstItemShop, since index i is
		// read from each.
		for (int i = 0; i < lstItemShop.Count; i++)
		{
			lstItemShop[i].Init (lstCost[i].ToString (), lstValueGet [i], lstBonus [i], lstId[i], lstIcon[i]);
		}
		

		if(!UM_InAppPurchaseManager.instance.IsInited)
		{
			
			UM_InAppPurchaseManager.instance.Init();

			UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += HandleOnPurchaseFlowFinishedAction;
			UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;
		}
	}
	
	void HandleOnPurchaseFlowFinishedAction (UM_PurchaseResult obj)
	{
		if(obj.isSuccess){
			// The product id is matched against lstId, and the same index supplies the ruby amount
			// and the price tracked with Tapjoy.
			for(int i = 0; i < lstId.Count; i++){
				if(obj.product.id == lstId [i]){
					GameManager.staticScripts.ShowAlert ("buy success, you get " + lstValueGet [i] + " ruby");
					tapjoyObject.TrackPurchase (obj.product.id, lstCost[i]);
			
					ScoreManager.staticScripts.UpdateRuby(lstValueGet [i]);
				}
			}
		}else{
			GameManager.staticScripts.ShowAlert ("buy fail " + obj.Google_PurchaseInfo);
		}
		// Reset on success and failure alike, so a failed purchase does not block later ones.
		_complete = true;
	}



	
	private void OnBillingConnectFinishedAction(UM_BillingConnectionResult result) {
		// Unsubscribes itself, so it runs once per subscription.
		UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnectFinishedAction;
		if(result.isSuccess) {
			Debug.Log ("Connected");
		} else {
			Debug.Log ("Failed to connect");
		}

		_complete = true;
		_connect = true;
	}



	public void BuyItem (string id, Animation ani)
	{

		if (_connect && _complete) {
			ani.Play();
			
			SoundScripts.Sound.PlayChange();
			// Cleared here and set again only by a purchase callback, which stops overlapping
			// purchases.
			_complete = false;
			
			UM_InAppPurchaseManager.instance.Purchase (id);
		}
	}

}
