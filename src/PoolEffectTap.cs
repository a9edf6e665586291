/*
 * Pools visual effects and floating text so they are reused rather than created for each event.
 * Awake makes three disabled copies of each effect prefab. Each getter returns the first inactive
 * pooled copy or instantiates a new one into the same pool. The caller activates and positions
 * what it gets, and an object counts as free again once it is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolEffectTap : MonoBehaviour
{

	#region field
	public GameObject effectLvUp;
	public GameObject effectTap;
	public GameObject effectHeroDig;
	public GameObject effectDust;
	public GameObject effectDestroyBoss;
	public GameObject text;
	public GameObject Canvas;
	public GameObject ParentLvUp;
	#endregion field

	#region property
	#endregion property
	public static PoolEffectTap staticScripts;
	List<GameObject> lst = new List<GameObject> ();
	List<GameObject> lstdust = new List<GameObject> ();
	List<GameObject> lstDestroyBoss = new List<GameObject> ();
	List<GameObject> lstText = new List<GameObject> ();
	List<GameObject> lstEffectLvUp = new List<GameObject> ();
	List<GameObject> lstEffectHeroDig = new List<GameObject> ();

	void Awake ()
	{
		for (int i = 0; i < 3; i++) {

			GameObject g = Instantiate (effectTap);
			g.SetActive (false);

			GameObject g1 = Instantiate (effectDust);
			g1.SetActive (false);

			// These text copies are not added to lstText, so GetText's pool starts empty and fills
			// only through its own instantiations.
			GameObject g2 = Instantiate (text);
			g2.SetActive (false);

			GameObject g3 = Instantiate (effectLvUp);
			g3.SetActive (false);

			GameObject g4 = Instantiate (effectDestroyBoss);
			g4.SetActive (false);
			lstDestroyBoss.Add (g4);

			// Setting the parent keeps the world scale, so the local scale is reset to one for the
			// text to take the canvas's scale.
			g2.transform.parent = Canvas.transform;
			g2.transform.localScale = Vector3.one;

			lst.Add (g);
			lstdust.Add (g1);
			lstEffectLvUp.Add (g3);

			GameObject g5 = Instantiate (effectHeroDig);
			g5.SetActive (false);
			lstEffectHeroDig.Add (g5);

		}
	}

	public GameObject GetText ()
	{
		foreach (GameObject g in lstText) {
			// Uses activeSelf, so a text counts as free only when it is itself disabled, not
			// merely hidden because its canvas is inactive.
			if (!g.activeSelf) {
				return g;
			}
		}
		// Unlike the effect getters, a new text is not disabled here, so it is returned already
		// active.
		GameObject gb = Instantiate (text);
		gb.transform.parent = Canvas.transform;
		gb.transform.localScale = Vector3.one;

		lstText.Add (gb);
		return gb;
	}

	public GameObject GetEffectLvUp ()
	{
		foreach (GameObject g in lstEffectLvUp) {

			if (!g.activeSelf) {
				return g;

			}
		}

		GameObject gb = Instantiate (effectLvUp);

		gb.SetActive (false);
		lstEffectLvUp.Add (gb);

		return gb;
		
	}

	public GameObject GetEffectTap ()
	{

		foreach (GameObject g in lst) {

			if (!g.activeInHierarchy) {

				return g;

			}
		}

		GameObject gb = Instantiate (effectTap);
		gb.SetActive (false);
		lst.Add (gb);
		return gb;

	}

	public GameObject GetEffectHeroDig ()
	{

		foreach (GameObject g in lstEffectHeroDig) {

			if (!g.activeInHierarchy) {

				return g;

			}
		}

		GameObject gb = Instantiate (effectHeroDig);
		gb.SetActive (false);
		lstEffectHeroDig.Add (gb);
		return gb;

	}

	public GameObject GetEffectDust ()
	{

		foreach (GameObject g in lstdust) {

			if (!g.activeInHierarchy) {
				return g;

			}
		}

		GameObject gb = Instantiate (effectDust);
		gb.SetActive (false);
		lstdust.Add (gb);
		return gb;

	}

	public GameObject GetEffectDestroyBoss ()
	{

		foreach (GameObject g in lstDestroyBoss) {

			if (!g.activeInHierarchy) {

				return g;
			}
		}

		GameObject gb = Instantiate (effectDestroyBoss);
		gb.SetActive (false);
		lstDestroyBoss.Add (gb);
		return gb;

	}

	void Start ()
	{
		staticScripts = this;

	}

}
