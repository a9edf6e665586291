using UnityEngine;

public class ResultDev : MonoBehaviour {
}
