/*
 * Controls one block on the field. InitBlock gives it hp, a coin reward, a tile set and sprites
 * for a stage, optionally as a boss or as a treasure block (type 6). AttackBlock reads the public
 * Hp to update the hp text, flash the hit sprite and show crack overlays. SetDisable then drops
 * coins from PoolCoin; for type 6 it instead opens an artifact treasure through ArtifactManager or
 * drops iron. FixedUpdate slides the block towards NewPos after MoveToNewPos, and Update restores
 * the normal sprite after a hit. InitBlock or SetLayer1, whichever runs first, caches the renderer
 * and collider references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

public class BlockScripts : MonoBehaviour
{
    public List<Sprite> lstSpriteDestroy1;
    public List<Sprite> lstSpriteDestroy2;
    public List<Sprite> lstSpriteDestroy3;
    public List<Sprite> lstSpriteDestroy4;
    public List<Sprite> lstSpriteDestroy5;
    public TextMesh txt;
    public TextMesh txtStage;
    /// <summary>
    /// Crack overlays for the current tile set, applied at indices 0, 1 and 2 as hp falls.
    /// </summary>
    private List<Sprite> lstSpriteDestroy;
    private Sprite spriteNormal;
    private Sprite spriteAttack;
    int _stage;
    public double Hp;
    /// <summary>
    /// Starting hp, kept as the divisor for the remaining-hp ratio.
    /// </summary>
    double hp1;
    public double CoinValue;
    public float IronValue;
    int _typeBlock;
    public Vector3 NewPos;
    bool _startMove;
    bool _isActive;
    public GameObject GoDestroy;
    float _currentTimeBack;
    public float TimeShowAttack;
    bool _isAttack;
    SpriteRenderer blockSpriteRenderer;
    SpriteRenderer destroySpriteRenderer;
    public List<Sprite> lstBlock1 = new List<Sprite>();
    public List<Sprite> lstBlock2 = new List<Sprite>();
    public List<Sprite> lstBlock3 = new List<Sprite>();
    public List<Sprite> lstBlock4 = new List<Sprite>();
    public List<Sprite> lstBlock5 = new List<Sprite>();
    public List<Sprite> lstBlockBoss= new List<Sprite>();
    public List<Sprite> lstDestroyBoss = new List<Sprite>();
    /// <summary>
    /// Layout shown by SetSprite: plain blocks from index 0 with their hit sprites 10 entries
    /// later, ores for types 1–5 at 5–9 with hits at 15–19, and the treasure block at 20/21.
    /// </summary>
    private List<Sprite> lstBlock = new List<Sprite>();
    PolygonCollider2D boxCollider2D;
    public SpineGauge spineHp;
    bool _isgetcomponent;
    int tileSet;
    public string stage123;
    int orderlayer;
    bool _isboss;
    JSONObject treasure;
    double _coinget;

    public int GetStageBlock
    {
        get {
            return _stage;
        }
    }

    public bool IsActive
    {
        get
        {
            return _isActive;
        }
    }

    public int GetTypeBlock
    {
        get
        {
            return _typeBlock;
        }
    }
    // Use this for initialization
    void Start()
    {
        _startMove = false;
    }
    /// <summary>
    /// Groups stages in threes and cycles through tile sets 1–5. Example: stage 4 gives 4/3 = 1,
    /// plus 1 for the remainder = 2. Stage 15 gives 5, and 5 % 5 = 0 becomes 5.
    /// </summary>
    void CalcularTileSet(int stage) {
        int old = stage % 3;
        int level = stage / 3;
        if (old != 0) {
            level += 1;
        }
        level = level % 5;
        if (level <= 0) {
            level = 5;
        }
        tileSet = level;
    }
    /// <summary>
    /// Picks the boss sprite and an hp/coin multiplier from the stage modulo 50: 10→2, 20→4, 30→6,
    /// 40→7, any other value 10. The normal and hit sprites are the same, so bosses don't flash.
    /// </summary>
    int CalcularBoss(int stage) {
        int level = stage % 50;
        switch (level)
        {
            case 10:
                spriteNormal = lstBlockBoss[0];
                spriteAttack = lstBlockBoss[0];
                return 2;
            case 20:
                spriteNormal = lstBlockBoss[1];
                spriteAttack = lstBlockBoss[1];
                return 4;
            case 30:
                spriteNormal = lstBlockBoss[2];
                spriteAttack = lstBlockBoss[2];
                return 6;
            case 40:
                spriteNormal = lstBlockBoss[3];
                spriteAttack = lstBlockBoss[3];
                return 7;
            default:
                spriteNormal = lstBlockBoss[4];
                spriteAttack = lstBlockBoss[4];
                return 10;

        }
    }
    public int SortingLayerBlock
    {
        get { return orderlayer; }
    }
    /// <summary>
    /// The stored and displayed stage is the one passed in, while the tile-set and boss lookups use
    /// stage+1.
    /// </summary>
    public void InitBlock(double hp, double coinvalue, int stage, int typeBlock,bool isBoss)
    {
        stage123 = stage + string.Empty;
        spineHp.gameObject.SetActive(false);
        // Components are fetched only once for each instance, since pooled blocks are initialised
        // many times.
        if (!_isgetcomponent) 
        {
            _isgetcomponent = true;
            blockSpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            destroySpriteRenderer = GoDestroy.GetComponent<SpriteRenderer>();
            boxCollider2D = GetComponent<PolygonCollider2D>();
        }

        CalcularTileSet(stage+1);
        _isActive = true;
        _isAttack = false;
        _startMove = false;
        _stage = stage;
        txtStage.text = _stage.ToString();
        _typeBlock = typeBlock;
        _isboss = isBoss;
        if (isBoss)
        {
            int tmp = CalcularBoss(stage+1);
            blockSpriteRenderer.sprite = spriteNormal;
            // Example: hp 100 with stage 19 (lookup 20) gives a multiplier of 4, so hp 400 and
            // four times the coins.
            hp = hp * tmp;
            coinvalue = coinvalue * tmp;

        }
        Hp = hp;
        hp1 = Hp;
        
        CoinValue = coinvalue;
        IronValue = 1;
        destroySpriteRenderer.sprite =null;
        // A treasure block (type 6) dies in one hit, gives no coins and keeps IronValue 1; every
        // other type gets IronValue 0.
        switch (_typeBlock) {
            case 6:
                Hp = 1;
                hp1 = Hp;
                CoinValue = 0;
                break;
            default:
                IronValue = 0;
                CoinValue = coinvalue;
                break;
        }
        NewPos = transform.position;
        // The coin skill adds a fraction of the reward before flooring. Example: 10 coins with a
        // 0.25 skill gives 12.5, floored to 12.
        CoinValue = CoinValue + CoinValue * GameManager.staticScripts.GetValueSkill(SkillType.UpCoinValue);
        CoinValue = Math.Floor(CoinValue);
        // Bosses keep the sprite set by CalcularBoss and use the boss cracks; SetSprite is
        // skipped, so lstBlock keeps its previous contents.
        if (isBoss)
        {
            lstSpriteDestroy = lstDestroyBoss;
        }
        else
        {
            SetSprite(_typeBlock);
        }
        boxCollider2D.enabled = true;
        // A negative type disables the block at once; GetCoinNumber returns 0 for it, so it drops
        // nothing.
        if (_typeBlock < 0) {
            SetDisable();
        }
    }
    public void SetSprite(int type) {
        switch (tileSet)
        {
            case 1:
                lstSpriteDestroy = lstSpriteDestroy1;
                lstBlock = lstBlock1;
                break;
            case 2:
                lstSpriteDestroy = lstSpriteDestroy2;
                lstBlock = lstBlock2;
                break;
            case 3:
                lstSpriteDestroy = lstSpriteDestroy3;
                lstBlock = lstBlock3;
                break;
            case 4:
                lstSpriteDestroy = lstSpriteDestroy4;
                lstBlock = lstBlock4;
                break;
            default:
                lstSpriteDestroy = lstSpriteDestroy5;
                lstBlock = lstBlock5;
                break;

        }
        switch (type)
        {
            case 0:
                // A random plain sprite, paired with the hit sprite 10 entries later.
                int idnormal = Common.RandomInt(0, 5);
                spriteNormal = lstBlock[idnormal];
                spriteAttack = lstBlock[idnormal + 10];
                blockSpriteRenderer.sprite = spriteNormal;
                break;
            case 6:
                spriteNormal = lstBlock[20];
                spriteAttack = lstBlock[21];
                blockSpriteRenderer.sprite = spriteNormal;
                break;
            default:
                setspriteore();
                break;
        }
    }

    /// <summary>
    /// Ore types 1–5 map to sprites 5–9 and hits 15–19; any other type leaves the sprites as they
    /// were.
    /// </summary>
    void setspriteore()
    {
        switch (_typeBlock)
            {
                case 1:
                    spriteNormal = lstBlock[5];
                    spriteAttack = lstBlock[15];
                    blockSpriteRenderer.sprite = spriteNormal;
                    break;
                case 2:
                    spriteNormal = lstBlock[6];
                    spriteAttack = lstBlock[16];
                    blockSpriteRenderer.sprite = spriteNormal;
                    break;
                case 3:
                    spriteNormal = lstBlock[7];
                    spriteAttack = lstBlock[17];
                    blockSpriteRenderer.sprite = spriteNormal;
                    break;
                case 4:
                    spriteNormal = lstBlock[8];
                    spriteAttack = lstBlock[18];
                    blockSpriteRenderer.sprite = spriteNormal;
                    break;
                case 5:
                    spriteNormal = lstBlock[9];
                    spriteAttack = lstBlock[19];
                    blockSpriteRenderer.sprite = spriteNormal;
                    break;
            }
    }
    public bool IsMove
    {
        get {
            return _startMove;
        }
    }


    public void MoveToNewPos()
    {
        _startMove = true;
    }
    

    /// <summary>
    /// Ends the hit flash once TimeShowAttack seconds have passed since the last AttackBlock with
    /// isMember set.
    /// </summary>
    void Update()
    {
        if (_isAttack && _isActive)
        {
            _currentTimeBack += Time.deltaTime;
            if (_currentTimeBack >= TimeShowAttack)
            {
                blockSpriteRenderer.sprite = spriteNormal;
                _isAttack = false;
            }
        }
    }


    void FixedUpdate()
    {
        if (_startMove)
        {
            // Moves at 2 units per second. The exact equality check works because MoveTowards
            // lands exactly on the target.
            gameObject.transform.position = Vector3.MoveTowards(transform.position, NewPos, 2 * Time.fixedDeltaTime);
            if (transform.position == NewPos)
            {
                _startMove = false;
            }
        }
    }

    public void SetDisable()
    {
        _isActive = false;
        spineHp.gameObject.SetActive(false);
        blockSpriteRenderer.sprite = null;
        boxCollider2D.enabled = false;
        GoDestroy.SetActive(false);
        if(_typeBlock == 6)
        {
            ShowTreasure();
        }
        else
        {
            int coinnumber = GetCoinNumber();
            if (_isboss)
            {
                // A boss splits its reward across 15 drops, floored: 1000 coins gives 66 per drop.
                // A normal block's drops each carry the full CoinValue.
                _coinget = CoinValue / coinnumber;
                _coinget = Math.Floor(_coinget);
            }
            else
            {
                _coinget = CoinValue;
            }
            if (coinnumber > 0)
            {
                for (int i = 0; i < coinnumber; i++)
                {
                    GameObject coin1 = PoolCoin.staticScripts.GetCoin();
                    coin1.GetComponent<CoinScripts>().coin = _coinget;
                    coin1.transform.position = transform.position;
                    coin1.SetActive(true);
                }
            }

        }
    }

    /// <summary>
    /// If ArtifactManager has a treasure for this stage, the artifact result screen opens and no
    /// iron drops; otherwise iron is dropped.
    /// </summary>
    void ShowTreasure() {
        treasure = ArtifactManager.staticScripts.GetTreasure(_stage);
        if (treasure == null)
        {
            if (_stage > 75)
            {
                // Iron grows with stage beyond 75 and has a floor of 1. Example: stage 150 gives
                // (75/15)^1.7 / 4 = 15.43 / 4 = 3.86, floored to 3. Stage 90 gives 0.25, raised to
                // 1.
                float _ext = (Mathf.Pow((_stage - 75) / 15f, 1.7f)) / 4;
                if (_ext < 1)
                {
                    _ext = 1;
                }
                IronValue = Mathf.Floor(_ext);
            }
            else
            {
                IronValue = 1;
            }
            if (IronValue <= 0)
            {
                IronValue = 1;
            }
            
        }
        else {
            IronValue = 0;
        }
        if (treasure != null)
        {
            SharonControl.staticScripts.OpenResultArtifact(true);
            ArtifactManager.staticScripts.ShowTreasure(treasure);
        }
        else
        {
            // Under 15 iron, one pickup per unit, each worth 1. Otherwise 15 pickups each worth
            // floor(iron/15): 40 iron gives 15 × 2 = 30.
            int tmp = 1;
            if (IronValue < 15)
            {
                tmp = (int)IronValue;
                IronValue = 1;
            }
            else
            {
                IronValue = IronValue / 15f;
                IronValue = Mathf.Floor(IronValue);
                tmp = 15;
            }

            for (int i = 0; i < tmp; i++)
            {
                GameObject coin1 = PoolCoin.staticScripts.GetIron();
                coin1.GetComponent<RubyScripts>().coin = IronValue;
                coin1.transform.position = transform.position;
                coin1.SetActive(true);
            }
        }
        


    }

    /// <summary>
    /// Hp is clamped at 0 before display. The threshold checks run in sequence, so the lowest ratio
    /// reached picks the crack: at or below 0.75, 0.5 and 0.25 it uses overlays 0, 1 and 2.
    /// </summary>
    public void AttackBlock(bool isMember)
    {


        if(Hp < 0)
        {
            Hp = 0;
        }
        double tmp = (float)Hp / hp1;
        txt.text = ConvertToDisplay.ConvertDisplay(Math.Floor(Hp));
        if (_typeBlock != 6)
        {
            if (isMember)
            {
                blockSpriteRenderer.sprite = spriteAttack;
                _currentTimeBack = 0;
                _isAttack = true;
            }
            if (tmp <= 0.75)
            {
                GoDestroy.SetActive(true);
                destroySpriteRenderer.sprite = lstSpriteDestroy[0];
            }
            if (tmp <= 0.5)
            {
                destroySpriteRenderer.sprite = lstSpriteDestroy[1];
            }
            if (tmp <= 0.25)
            {
                destroySpriteRenderer.sprite = lstSpriteDestroy[2];
            }
            if (tmp < 1)
            {
                spineHp.gameObject.SetActive(true);

                spineHp.fill = (float)tmp;
            }
        }
        else
        {
            // A treasure block switches to its hit sprite without setting _isAttack, so Update
            // never switches it back.
            blockSpriteRenderer.sprite = spriteAttack;
        }

    }
    /// <summary>
    /// Shows the hp bar and text even at full hp, unlike AttackBlock, which shows the bar only
    /// below full.
    /// </summary>
    public void SetTarget() {
        spineHp.gameObject.SetActive(true);
        double tmp = (float)Hp / hp1;
        spineHp.fill = (float)tmp;
        txt.text = ConvertToDisplay.ConvertDisplay(Math.Floor(Hp));
    }
    /// <summary>
    /// Bosses always drop 15 coins. Plain blocks drop a random count, ores drop 5 to 15 by type,
    /// and any other type drops none.
    /// </summary>
    public int GetCoinNumber()
    {
        if (_isboss)
        {
            return 15;
        }
        switch (_typeBlock)
        {
            case 0:
                int _numCoin = Common.RandomInt(1, 4);
                return _numCoin;
            case 1:
                return 5;
            case 2:
                return 7;
            case 3:
                return 9;
            case 4:
                return 12;
            case 5:
                return 15;
        }
        return 0;
    }

    /// <summary>
    /// Only records the order value; unlike SetLayer1, it doesn't touch the renderers.
    /// </summary>
    public void SetLayer(int d){

        orderlayer = d;
    }

    public void SetLayer1(int d)
    {
        if (!_isgetcomponent)
        {
            _isgetcomponent = true;
            blockSpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            destroySpriteRenderer = GoDestroy.GetComponent<SpriteRenderer>();
            boxCollider2D = GetComponent<PolygonCollider2D>();
        }
        blockSpriteRenderer.sortingOrder = d;
        // The crack overlay is drawn one order above the block so it covers it.
        destroySpriteRenderer.sortingOrder = d + 1;
        orderlayer = d;
    }
}
