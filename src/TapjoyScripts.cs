/*
 * Connects to Tapjoy and keeps one video placement named "Post" loaded. Start subscribes to the
 * SDK events and OnDestroy removes the same handlers. After TapjoyConnect succeeds, RequestVideo
 * creates the placement and requests content. A successful request sets _isHaveVideo when content
 * is available for this placement. Dismissing a video clears the flag and requests again, so the
 * next video is loading. Purchase tracking and setting the user level happen only while connected.
 */
using UnityEngine;
using UnityEngine.UI;

using TapjoyUnity;

public class TapjoyScripts : MonoBehaviour
{
	private TJPlacement _placement;
	
	private bool isConnected;
	
	/// <summary>
	/// Other scripts read this to know whether ShowTapJoy has content to show.
	/// </summary>
	public bool _isHaveVideo;

	private string _placementName = "Post";

	void Start ()
	{
		Tapjoy.OnConnectSuccess += HandleConnectSuccess;
		Tapjoy.OnConnectFailure += HandleConnectFailure;
		
		TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
		TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
		TJPlacement.OnContentReady += HandlePlacementContentReady;
		TJPlacement.OnContentShow += HandlePlacementContentShow;
		TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
		TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
		TJPlacement.OnRewardRequest += HandleOnRewardRequest;
	}

	void OnDestroy ()
	{
		Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
		Tapjoy.OnConnectFailure -= HandleConnectFailure;
		TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
		TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
		TJPlacement.OnContentReady -= HandlePlacementContentReady;
		TJPlacement.OnContentShow -= HandlePlacementContentShow;
		TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
		TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
		TJPlacement.OnRewardRequest -= HandleOnRewardRequest;
	}

	public void TapjoyConnect(){
		isConnected = false;

		string id = "YOUR_TAPJOY_SDK_KEY";
		
		Tapjoy.Connect(id);

	}
	
	public void HandleConnectSuccess()
	{
		isConnected = true;
		
		RequestVideo ();
		
		
	}
	
	public void HandleConnectFailure()
	{
		isConnected = false;
	}
	
	public void RequestVideo(){
		if (isConnected) {
			
			_placement = TJPlacement.CreatePlacement(_placementName);
			if (_placement != null)
			{
				_placement.RequestContent();
			}
		}
	}
	
	public void HandlePlacementRequestSuccess(TJPlacement placement)
	{
		
		// Content for another placement name leaves the flag false.
		if (placement.IsContentAvailable() && placement.GetName() == _placementName) 
		{
			_isHaveVideo = true;


		}else{
			_isHaveVideo = false;
		}
	}
	
	public void HandlePlacementRequestFailure(TJPlacement placement, string error)
	{
		_isHaveVideo = false;
	}
	public void HandlePlacementContentReady(TJPlacement placement)
	{
	}
	
	public void HandlePlacementContentShow(TJPlacement placement)
	{
	}
	
	public void HandlePlacementContentDismiss(TJPlacement placement)
	{
		_isHaveVideo = false;
			RequestVideo();

	}
	
	private void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId) {
		// Call request.Completed(); to finish the request
		request.Completed();
	}
	
	private void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity) {
		// Call request.Completed(); to finish the request
		request.Completed();
	}
	
	/// <summary>
	/// Uses the placement last created by RequestVideo.
	/// </summary>
	public void ShowTapJoy(){
		_placement.ShowContent();
	}
	
	
	
	public void TrackPurchase(string id, float price){
		if (isConnected) {
			Tapjoy.TrackPurchase (id, "USD", price, null);
		}
	}
	
	
	public void SetLevel(int x){
		if (isConnected) {
			Tapjoy.SetUserLevel (x);
		}
	}
}
