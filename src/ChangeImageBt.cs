/*
 * Swaps the button image between a chosen sprite and a normal sprite, then moves it last among its
 * siblings so it draws above them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeImageBt : MonoBehaviour {
    public Image imgBt;
    public Sprite spriteChose;
    public Sprite spriteNormal;

    // Use this for initialization
    void Start () {
	
	}
    public void ChangeImage(bool isChose,int x) {
        if (isChose)
        {
            imgBt.sprite = spriteChose;
        }
        else {
            imgBt.sprite = spriteNormal;
        }
        imgBt.transform.SetAsLastSibling();
    }
}
