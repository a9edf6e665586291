/*
 * A physics coin dropped by blocks. Each time it is enabled it gets a random upward push. The
 * first hit on a Block-tagged object plays a sound and adds a small bounce, and five seconds after
 * the latest block hit it turns into a Coin1Scripts collect effect. GetCoin does that conversion
 * at once, but only after a block hit has happened. The spawner sets the coin value.
 */
using System.Collections;
using UnityEngine;

public class CoinScripts : MonoBehaviour
{
    public double coin;
    /// <summary>
    /// Each instance overwrites this in Start, so it refers to the most recently started coin.
    /// </summary>
    public static CoinScripts staticScripts;
    private bool _start;
    private bool _col1;
    private int x;
    private int y;
    bool _isControl;

    public bool Col1
    {
        get { return _col1; }
    }

    void Start()
    {
        staticScripts = this;
    }

    void OnEnable()
    {
        _col1 = false;
        // Upward force from Common.RandomInt(500, 550). The sideways force is random unless
        // AddForce1 was called first.
        y = Common.RandomInt(500, 550);
        if (!_isControl)
        {
            x = Common.RandomInt(-150, 151);
        }else
        {
            _isControl = false;
            // After AddForce1, the next enable takes its sideways force from RandomInt(-10, -151).
            // The flag is then cleared, so only that one launch is affected.
            x = Common.RandomInt(-10, -151);
        }
        gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(x, y));
    }

    public void AddForce1(bool left) {
        _isControl = true;
    }

    IEnumerator WaitMove()
    {
        yield return new WaitForSeconds(5f);
        GameObject go = PoolCoin.staticScripts.GetCoin1();
        go.transform.position = transform.position;
        go.GetComponent<Coin1Scripts>().StartMove(coin);
        gameObject.SetActive(false);
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Block"))
        {
            // Each block hit restarts the 5-second auto-collect.
            StopAllCoroutines();
            StartCoroutine(WaitMove());
            if (!_col1)
            {
                SoundScripts.Sound.PlayGetCoin();
                _col1 = true;
                int tmpx = 60;
                // The bounce keeps the horizontal direction of the launch.
                if (x < 0)
                {
                    tmpx = -60;
                }
                int tmpy = 80;
                gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(tmpx, tmpy));
            }
        }
    }

    public void GetCoin()
    {
        if (Col1)
        {
            _col1 = false;
            StopCoroutine(WaitMove());
            GameObject go = PoolCoin.staticScripts.GetCoin1();
            go.transform.position = transform.position;
            go.GetComponent<Coin1Scripts>().StartMove(coin);
            gameObject.SetActive(false);
        }

    }
}
