using UnityEngine;

public class GameController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        // vSync is turned off so the targetFrameRate of 60 is the one applied.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
	}
}
