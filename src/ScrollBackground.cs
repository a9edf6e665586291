/*
 * Scrolls a two-tile background upward by Common.distanceLayer each time MoveBackground is called,
 * moving this object at 2 units per second in FixedUpdate. On arrival, any tile that has reached y
 * 12 or higher is moved 12 units below the other tile and given a new random sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollBackground : MonoBehaviour
{
    public GameObject bg1, bg2;
    private bool _startMove;
    private Vector3 _moveTo1, _moveTo2;
    public static ScrollBackground staticScripts;
    private SpriteRenderer spritebg1, spritebg2;
    /// <summary>
    /// Index of the last sprite given to either tile, starting at 1; both tiles share it.
    /// </summary>
    int id;
    public List<Sprite> lstSprite=new List<Sprite>();
    void Start()
    {
        id = 1;
        spritebg1=bg1.GetComponent<SpriteRenderer>();
        spritebg2 = bg2.GetComponent<SpriteRenderer>();
        staticScripts = this;
        _startMove = false;
    }

    public void MoveBackground()
    {
        _startMove = true;
         // The target is taken from the current position, so a call during a move aims from
         // wherever the object is at that moment.
         _moveTo1 = transform.position + new Vector3(0, Common.distanceLayer, 0);
    }

    void FixedUpdate()
    {
        if (_startMove)
        {
            transform.position = Vector3.MoveTowards(transform.position, _moveTo1, 2f*Time.fixedDeltaTime);
            // MoveTowards returns the target exactly once it is within one step, so this equality
            // check is reached.
            if (transform.position == _moveTo1)
            {
                _startMove = false;
                if (bg1.transform.position.y >= 12)
                {
                    // Tiles are 12 units tall, so placing one 12 below the other keeps them edge
                    // to edge.
                    bg1.transform.position = new Vector3(0, bg2.transform.position.y - 12, 0);
                    RandomSprite(spritebg1);
                }

                if (bg2.transform.position.y >= 12)
                    {
                        bg2.transform.position = new Vector3(0, bg1.transform.position.y - 12,0);  
                            RandomSprite(spritebg2);
                    }
            
            }
        }
    }
    void RandomSprite(SpriteRenderer sp)
    {
        // Draws until the index differs from id, so two picks in a row never repeat; lstSprite
        // needs at least two entries for the loop to end.
        while(true)
         {
             int a=Random.Range(0,lstSprite.Count);
         if(a!=id)
         {
             sp.sprite=lstSprite[a];
             id=a;
             break;
         }   
         }
    }

}
