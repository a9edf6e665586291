/*
 * Moves a collected ruby or iron piece along a three-point curve: from where it was picked up,
 * through a random apex within the play area's horizontal bounds, to the matching HUD icon. On
 * arrival it adds its value to ScoreManager and deactivates.
 */
using UnityEngine;

public class RubyScripts1 : MonoBehaviour
{
    public bool IsRuby;
    private float currentPathPercent;
    private double coin;
    private bool _startMove;
    private Vector3 target;
    private bool _start;
    /// <summary>
    /// Fraction of the path covered per second, so the trip takes 1 / 0.8 = 1.25 s.
    /// </summary>
    float percentsPerSecond = 0.8f;
    Vector3[] a = new Vector3[3];
    void Start()
    {
    }

    public void StartMove(double coin1)
    {
        if (IsRuby)
        {
            // Shows the resource panel and pauses its hide countdown until the value lands.
            ScoreManager.staticScripts.ShowResourceRuby(IsRuby);
            target = ScoreManager.staticScripts.IconRuby.transform.position;
        }
        else
        {
            ScoreManager.staticScripts.ShowResourceRuby(IsRuby);
            target = ScoreManager.staticScripts.IconIron.transform.position;
        }

        coin = coin1;
        currentPathPercent = 0f;
        var x = Mathf.Floor(GameManager.staticScripts.GameLeft.position.x);
        var x1 = Mathf.Floor(GameManager.staticScripts.GameRight.position.x);
        a[0] = transform.position;
        // The apex sits a random whole number of units above the start, at a random whole x
        // between the floored left and right bounds.
        a[1] = a[0] + new Vector3(0f, Common.RandomInt(2, 6), 0f);
        a[1].x = Common.RandomInt((int.Parse(x.ToString())), (int.Parse(x1.ToString()) + 1));
        // The end point keeps this object's own z, so only x and y move toward the icon.
        a[2] = new Vector3(target.x, target.y, transform.position.z);

        _start = true;
    }

    void Update()
    {
        if (_start)
        {
            currentPathPercent += percentsPerSecond * Time.deltaTime;
            if (currentPathPercent < 1f)
            {
                iTween.PutOnPath(gameObject.transform, a, currentPathPercent);
            }

 
            else
            {
                // _start is cleared first, so the value is added only once when the path ends.
                _start = false;
                SoundScripts.Sound.PlayGetCoin();
                if (IsRuby)
                    ScoreManager.staticScripts.UpdateRuby(coin);
                else
                    ScoreManager.staticScripts.UpdateIron(coin);
                gameObject.SetActive(false);
            }
        }
    }
}
