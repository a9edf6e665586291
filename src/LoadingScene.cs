/*
 * Shows a localized loading screen while the gamePlay scene loads. Start picks the logo and
 * message from the stored language, or else from the system language. OnEnable starts a first
 * phase that fills the percentage to 50% over 2.5 seconds. After that, a coroutine waits one
 * second and starts the asynchronous load, whose progress fills the rest.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class LoadingScene : MonoBehaviour
{

    public Text txt;

    public SpriteRenderer logo;
    public Sprite spriteJp;
    public Sprite spriteEn;

    AsyncOperation async;


    bool _isload;
    bool _isload1;

    float x = 0;
    float x1 = 0;
    string s = string.Empty;

    void Start()
    {

        // Language codes used here: 3 Japanese, 5 Vietnamese, and 4 for any other system language;
        // a stored choice overrides detection.
        int lg = 3;
        if (PlayerPrefs.HasKey(Common.KeyStoreLanguage))
        {
            lg = PlayerPrefs.GetInt(Common.KeyStoreLanguage);
        }
        else
        {
            if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                lg = 3;
            }
            else if (Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                lg = 5;
            }
            else
            {
                lg = 4;
            }
        }

        // Only code 5 ends with the English logo and the Vietnamese message; every other code ends
        // with the Japanese logo and message.
        if (lg == 3)// jp
        {
            logo.sprite = spriteJp;
            s = "地下に潜っています";

        }
        else//en
        {
            logo.sprite = spriteEn;

            if (lg == 5)
                s = "Đang giấu dưới lòng đất";
            else
            {
                logo.sprite = spriteJp;
                s = "地下に潜っています";
            }
        }

        txt.text = s + "...0%";

    }

    void OnEnable()
    {
        _isload1 = false;
        _isload = true;
    }

    IEnumerator LoadScene()
    {
        yield return  new WaitForSeconds(1.0f);
        async = Application.LoadLevelAsync("gamePlay");
        yield return async;
    }

    void Update()
    {
        if (_isload1)
        {
            if (async != null)
            {
                // progress stops at 0.9 until activation, so 0.5 + (0.9 + 0.11) / 2 = 1.005,
                // clamped to 1 and shown as 100%. Until the coroutine's one-second wait ends,
                // async is null and the text stays at 50%.
                x1 = x + (async.progress + 0.11f) / 2;
                if (x1 >= 1f)
                {
                    x1 = 1;
                }
                txt.text = s + "..." + (int)(x1 * 100) + "%";
            }
        }


        if (_isload)
        {
            // Grows 0.2 per second and reaches 0.5 after 2.5 seconds; both flags switch in that
            // same frame, so the coroutine starts only once.
            x += Time.deltaTime / 5f;
            if (x >= 0.5f)
            {
                x = 0.5f;
                StartCoroutine(LoadScene());
                _isload1 = true;
                _isload = false;
            }

            txt.text = s + "..." + (int)(x * 100) + "%";
        }
    }
}
