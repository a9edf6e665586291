/*
 * Draws a two-state switch. SetOn(true) gives txt1 the on color, txt2 the off color and shows
 * spriteOn; SetOn(false) swaps both colors and shows spriteOff.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour {

    public Image imgBt;
    public Text txt1,txt2;
    public Color colorOn;
    public Color colorOff;
    public Sprite spriteOn;
    public Sprite spriteOff;

    public void SetOn(bool b)
    {
        if(b)
        {
            txt1.color = colorOn;
            txt2.color = colorOff;
            imgBt.sprite = spriteOn;

        }
        else
        {
            txt1.color = colorOff;
            txt2.color = colorOn;
            imgBt.sprite = spriteOff;
        }
    }


}
