/*
 * At Start, applies a single force of (10, 300) to this object's Rigidbody2D.
 */
using UnityEngine;

public class test : MonoBehaviour 
{
    float currentPathPercent;
    float percentsPerSecond = 0.5f;
    public Vector3[] a = new Vector3[3];
	void Start()
	{
        gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(10,300));
	}
}
