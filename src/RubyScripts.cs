/*
 * Launches a pooled ruby or iron pickup with a random upward push each time it is enabled and
 * gives it one small bounce on its first hit against a "Block" object. Five seconds after its last
 * block hit, or when GetCoin is called after that first hit, it swaps itself for a flying
 * RubyScripts1 piece from PoolCoin that carries the same coin value.
 */
using System.Collections;
using UnityEngine;

public class RubyScripts : MonoBehaviour
{
    public bool IsRuby;
    /// <summary>
    /// Amount handed on to the flying piece; the spawner sets it before activation, as
    /// ScoreManager.ShowIronReturn does before SetActive.
    /// </summary>
    public double coin;
    private bool _start;
    private bool _col1;
    private int x;
    private int y;
    private bool _isControl;
    void Start()
    {
    }

    /// <summary>
    /// OnEnable runs on every activation, so the state for each launch is reset here.
    /// </summary>
    void OnEnable()
    {
        _col1 = false;
        y = Common.RandomInt(500, 550);
        // AddForce1 sets _isControl to change the horizontal range of the next launch only; it is
        // cleared here.
        if (!_isControl)
        {
            x = Common.RandomInt(-150, 151);
        }
        else
        {
            _isControl = false;
             x = Common.RandomInt(-10, -151);
        }
 
        gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(x, y));
    }

    public void AddForce1(bool left)
    {
        _isControl=true;
     
       
    }

    /// <summary>
    /// Each block hit restarts this timer, so the swap happens five seconds after the last contact.
    /// </summary>
    IEnumerator WaitMove()
    {
        yield return new WaitForSeconds(5);
        if (IsRuby)
        {
            var a = PoolCoin.staticScripts.GetRuby1();
            a.transform.position = transform.position;
            a.SetActive(true);
            a.GetComponent<RubyScripts1>().StartMove(coin);
            // Deactivating the object also ends its running coroutines in Unity.
            gameObject.SetActive(false);
        }
        else
        {
            var a = PoolCoin.staticScripts.GetIron1();
            a.transform.position = transform.position;
            a.SetActive(true);
            a.GetComponent<RubyScripts1>().StartMove(coin);
            gameObject.SetActive(false);
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Block")
        {
            StopAllCoroutines();
            StartCoroutine(WaitMove());
            // Only the first contact plays the sound and adds the bounce; the bounce keeps the
            // sign of the launch x, so the piece keeps going the same way.
            if (!_col1)
            {
                SoundScripts.Sound.PlayGetCoin();
                _col1 = true;
                var x1 = 60;
                if (x < 0)
                    x1 = -60;
                y = 80;
                gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(x1, y));
            }
        }
    }

    public void GetCoin()
    {
        // Before the first block contact the pickup is still in flight and the call does nothing.
        if (_col1)
        {
            StopCoroutine(WaitMove());
            if (IsRuby)
            {
                var a = PoolCoin.staticScripts.GetRuby1();
                a.transform.position = transform.position;
                a.SetActive(true);
                a.GetComponent<RubyScripts1>().StartMove(coin);
                gameObject.SetActive(false);
            }
            else
            {
                var a = PoolCoin.staticScripts.GetIron1();
                a.transform.position = transform.position;
                a.SetActive(true);
                a.GetComponent<RubyScripts1>().StartMove(coin);
                gameObject.SetActive(false);
            }
        }
    }
}
