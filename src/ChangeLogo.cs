/*
 * Shows one of two title sprites, Japanese when the language column is 3 and English otherwise. It
 * sets the first fill in Start and refreshes on every language change until the object is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeLogo : MonoBehaviour {
    public Sprite titleJp;
    public Sprite titleEn;
    /// <summary>
    /// Chooses whether the sprite goes to an Image or to a SpriteRenderer on this object.
    /// </summary>
    public bool isUI = true;
    // Use this for initialization
    void Start()
    {
        OnChangeLanguage();
        ChangeLang.OnChangeLanguage += HandleOnChangeLanguage;
    }

    void OnDestroy()
    {
        ChangeLang.OnChangeLanguage -= HandleOnChangeLanguage;
    }

    void HandleOnChangeLanguage(int id)
    {
        OnChangeLanguage();
    }

    public void OnChangeLanguage()
    {
        int id = ChangeLang.GetIdLanguage();
        if (id == 3)
        {
            if (isUI)
            {
                gameObject.GetComponent<Image>().sprite = titleJp;
            }
            else {
                gameObject.GetComponent<SpriteRenderer>().sprite = titleJp;
            }
        }
        else {
            if (isUI)
            {
                gameObject.GetComponent<Image>().sprite = titleEn;
            }
            else
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = titleEn;
            }
        }
    }
}
