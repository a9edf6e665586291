/*
 * Shows a floating text that moves along an iTween path and then hides itself. SetText styles it
 * (non-normal is larger and yellow), stores the path, reactivates the object and restarts
 * progress. Update advances progress by speed per second and deactivates the object once progress
 * reaches 1, which also stops Update.
 */
using UnityEngine;
using TMPro;

public class MyTextScripts : MonoBehaviour
{

    public TextMeshProUGUI txt;

    private int i;
    private bool _start;
    private float currentPathPercent= 0 ;
    private float percentsPerSecond = 1.0f;
    private Vector3[] a = new Vector3[5];
    public float speed;


    void Start()
    {

    }

    public void SetText(bool normal, string text1, Vector3[] a1)
    {
        if (!normal)
        {
            txt.fontSize = 50;
            txt.color = new Color(1, 1, 0, 1);
        }else
        {
            txt.fontSize = 40;
            txt.color = new Color(1, 1, 1, 1);
        }
        a = a1;
        txt.text = text1;

        gameObject.SetActive(true);
        currentPathPercent = 0;
    }


    void Update()
    {
        // Example: speed 2 finishes the path in 0.5 seconds.
        currentPathPercent += speed * percentsPerSecond * Time.deltaTime;
        if (currentPathPercent < 1f ) 
        {
            transform.position = iTween.PointOnPath(a,currentPathPercent);
        }else
        {
            gameObject.SetActive(false);
        }

    }
}
