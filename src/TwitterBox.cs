/*
 * Empty component whose Start does nothing, so it adds no behavior.
 */
using UnityEngine;

public class TwitterBox : MonoBehaviour {

	void Start () {
	
	}
	
}
