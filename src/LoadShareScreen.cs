/*
 * A component whose per-frame update is empty, so it does nothing at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadShareScreen : MonoBehaviour {
  
	void Update () {
	
	}
}
