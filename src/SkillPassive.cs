/*
 * Keeps one static double, SkillPassiveOfHero, shared across scripts.
 */
using UnityEngine;

public class SkillPassive : MonoBehaviour {
	public static double SkillPassiveOfHero;

	// Use this for initialization
	void Start () {
	
	}
}
