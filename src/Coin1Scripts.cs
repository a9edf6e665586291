/*
 * Plays a short collect effect: StartMove shows it and resets its Spine animation, then after
 * TimeLife seconds it adds the coin amount through ScoreManager and hides itself.
 */
using System.Collections;
using UnityEngine;

public class Coin1Scripts : MonoBehaviour {

	double coin;
    SkeletonAnimation skeleton;
    public float TimeLife =0.5f;
    // Use this for initialization
    void Awake () {
	    skeleton = gameObject.GetComponent<SkeletonAnimation>();
	}
	
	public void StartMove (double coin1) {
        coin = coin1;
        gameObject.SetActive(true);
        skeleton.Reset();
        StartCoroutine(OffEffect());
	}
    IEnumerator OffEffect()
    {
        yield return new WaitForSeconds(TimeLife);
        ScoreManager.staticScripts.UpdateCoin(coin);
        gameObject.SetActive(false);
    }
}
