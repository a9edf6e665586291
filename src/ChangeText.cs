/*
 * Fills a UI Text with the common text for ID followed by Admore, and refills it on each language
 * change until destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeText : MonoBehaviour {

    Text txt1;
    public string ID;
    /// <summary>
    /// Appended as-is after the translated text.
    /// </summary>
    public string Admore = string.Empty;
    private int _currentId;
	// Use this for initialization
	void Start () {
        txt1 = gameObject.GetComponent<Text>();
        OnChangeLanguage();
        // Subscribes after the first fill; OnDestroy removes the handler.
        ChangeLang.OnChangeLanguage+= HandleOnChangeLanguage;

	}

    void OnDestroy()
    {
        ChangeLang.OnChangeLanguage -= HandleOnChangeLanguage;
    }

    void HandleOnChangeLanguage(int id)
    {
        _currentId = id;
        OnChangeLanguage();
    }

    public void OnChangeLanguage() {
        
        txt1.text = ChangeLang.GetCommon(ID)+Admore;
    }
}
