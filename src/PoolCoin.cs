/*
 * Keeps pools of reusable pickup objects for six prefabs and hands out inactive instances instead
 * of creating new ones each time. Awake fills each pool with three disabled copies. Each getter
 * returns the first pooled object that is not active in the hierarchy; if there is none, it
 * instantiates a disabled copy and adds it to that pool. The getters do not activate what they
 * return, so a caller must activate it before the next call, or the same object comes back again.
 * ReturnGame disables everything so that all pooled objects become free again.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolCoin : MonoBehaviour
{

	#region field
	public GameObject coin;
	public GameObject coin1;
	public GameObject Ruby;
	public GameObject Ruby1;
	public GameObject Iron;
	public GameObject Iron1;

	#endregion field

	#region property
	#endregion property

	/// <summary>
	/// Assigned in Start, not Awake, so other scripts can reach the pool through it only after this
	/// component's Start has run.
	/// </summary>
	public static PoolCoin staticScripts;

	int d;

	List<GameObject> lst = new List<GameObject> ();
	List<GameObject> lst1 = new List<GameObject> ();
	List<GameObject> lstCoin = new List<GameObject> ();
	List<GameObject> lstRuby = new List<GameObject> ();
	List<GameObject> lstRuby1 = new List<GameObject> ();
	List<GameObject> lstIron = new List<GameObject> ();
	List<GameObject> lstIron1 = new List<GameObject> ();
	void Awake ()
	{

		for (int i = 0; i < 3; i++) {
			
			GameObject g = Instantiate (coin);
			g.SetActive (false);
			lst.Add (g);

			GameObject g1 = Instantiate (coin1);
			g1.SetActive (false);
			lst1.Add (g1);

			GameObject g3 = Instantiate (Ruby);
			g3.SetActive (false);
			lstRuby.Add (g3);

			GameObject g4 = Instantiate (Ruby1);
			g4.SetActive (false);
			lstRuby1.Add (g4);

			GameObject g5 = Instantiate (Iron);
			g5.SetActive (false);
			lstIron.Add (g5);

			GameObject g6 = Instantiate (Iron1);
			g6.SetActive (false);
			lstIron1.Add (g6);
		}
	}

	public GameObject GetIron(){
		foreach (GameObject g in lstIron) {
			if (!g.activeInHierarchy) {

				return g;

			}
		}
		GameObject gb = Instantiate (Iron);
		gb.SetActive (false);
		lstIron.Add (gb);
		return gb;
	}

	public GameObject GetIron1(){
		foreach (GameObject g in lstIron1) {
			if (!g.activeInHierarchy) {

				return g;

			}
		}
		GameObject gb = Instantiate (Iron1);
		gb.SetActive (false);
		lstIron1.Add (gb);
		return gb;
	}

	public GameObject GetRuby(){
		foreach (GameObject g in lstRuby) {
			if (!g.activeInHierarchy) {

				return g;

			}
		}
		GameObject gb = Instantiate (Ruby);
		gb.SetActive (false);
		lstRuby.Add (gb);
		return gb;
	}

	public GameObject GetRuby1(){
		foreach (GameObject g in lstRuby1) {
			if (!g.activeInHierarchy) {
				return g;
			}
		}
		GameObject gb = Instantiate (Ruby1);
		gb.SetActive (false);
		lstRuby1.Add (gb);
		return gb;
	}

	public GameObject GetCoin ()
	{
		foreach (GameObject g in lst) {

			if (!g.activeInHierarchy) {

				return g;

			}

		}

		// The coin pool stops growing at 15. Below that, a new disabled coin is made. At or above
		// it, an active coin is taken back instead: one whose CoinScripts.Col1 is set, or else the
		// first in the list. Its CoinScripts.GetCoin is called before it is handed out again.
		if (lst.Count < 15) {

			GameObject gb = Instantiate (coin);
			gb.SetActive (false);
			lst.Add (gb);
			lstCoin.Add (gb);
			return gb;

		} else {

			foreach (GameObject g in lst) {

				CoinScripts cs = g.GetComponent<CoinScripts> ();
				if (cs.Col1) {
					cs.GetCoin ();
					return g;
				}
			}

			foreach (GameObject g in lst) {

				CoinScripts cs = g.GetComponent<CoinScripts> ();
				cs.GetCoin ();
				return g;

			}

			return null;
		}
	}

	public GameObject GetCoin1 ()
	{
		foreach (GameObject g in lst1) {

			if (!g.activeInHierarchy) {

				return g;
			}
		}

		GameObject gb = Instantiate (coin1);
		gb.SetActive (false);
		lst1.Add (gb);
		return gb;
	}

	public void ReturnGame ()
	{
		// Disabling is enough to return an object, since every getter only tests whether it is
		// active.
		foreach (GameObject g in lst) {
			g.SetActive (false);
		}
		foreach (GameObject g in lst1) {
			g.SetActive (false);

		}
		foreach (GameObject g in lstRuby) {

			g.SetActive (false);
		}

		foreach (GameObject g in lstRuby1) {

			g.SetActive (false);
		}
		foreach (GameObject g in lstIron) {

			g.SetActive (false);
		}
		foreach (GameObject g in lstIron1) {

			g.SetActive (false);
		}
	}

	void Start ()
	{
		staticScripts = this;
	}

}
