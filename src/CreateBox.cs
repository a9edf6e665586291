/*
 * Builds and runs the stack of breakable blocks the hero digs through one at a time. Blocks live
 * in a row-major list of LayerNum rows by ColNum columns, and the path snakes along each row,
 * reversing direction whenever a row is finished. Attacks lower the current block's HP, and a
 * delayed Invoke destroys it and moves the hero along. When a row is cleared, that row is recycled
 * to the bottom with the next stage's values. Every tenth stage inserts a single shared boss block
 * between rows. Progress is saved to PlayerPrefs after each destruction and restored by
 * StartCreateBox.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class CreateBox : MonoBehaviour
{
    /// <summary>
    /// Singleton reference, assigned in Start, so it is unset until this component has started.
    /// </summary>
    public static CreateBox staticScripts;
    public GameObject Block;
    public HeroScripts Player;
    public ImageTextScripts txtDeep1;

    /// <summary>
    /// ColNum is the number of blocks per row and LayerNum the number of rows kept alive at once;
    /// lstBlock always holds LayerNum * ColNum entries.
    /// </summary>
    public int ColNum;
    public int LayerNum;

    public int startStageReturn;

    public bool IsDelay = false;

    public GameObject pRateGame;
    public GameObject BtReturnGame;

    //block boss
    public BlockScripts blockBoss;
    /// <summary>
    /// Added to a block's position so the hero stands on it; the left and right values differ
    /// because the sprite is mirrored by a 180° y rotation.
    /// </summary>
    Vector3 heroOffsetLeft = new Vector3(0.35f, 1.19f, 0);
    Vector3 heroOffsetRight = new Vector3(-0.32f, 1.19f, 0);
    bool IsLeft;
    /// <summary>
    /// Row-major: row i, column j is at i * nBlockPerDeep + j, and row 0 is the topmost row the
    /// hero is digging.
    /// </summary>
    List<BlockScripts> lstBlock;
    /// <summary>
    /// Number of stages cleared, persisted under the "deep" key and shown as the depth counter.
    /// </summary>
    int deep;
    int d;
    /// <summary>
    /// A stage s is a boss stage when (s + 1) % stageBoss == 0, i.e. stages 9, 19, 29 and so on.
    /// </summary>
    int stageBoss = 10;

    float hpBase = 0;
    float hpRate = 0;
    float hpRate2 = 0;

    float coinBase = 0;
    float coinRate = 0;
    float coinRate2 = 0;

    float normalRate = 0;
    float oreRate = 0;
    float treasureRate = 0;

    /// <summary>
    /// Relative weights of ore types 1 to 5; they sum to 30, which matches the second draw in
    /// GetTypeBlock.
    /// </summary>
    int[] oreTypeRate = new int[] { 10, 8, 6, 4, 2 };

    int nBlockPerDeep = 0;

    bool _isNewStage;

    bool _isload = false;
    /// <summary>
    /// Blocks already destroyed in the current row; reaching nBlockPerDeep ends the row.
    /// </summary>
    int countDisable;
    /// <summary>
    /// List position of the block the hero is standing on; it steps by -1 when IsLeft and +1
    /// otherwise.
    /// </summary>
    int index;
    bool _isreturn;
    /// <summary>
    /// Stage number to give the next row built; it is clamped at 9999.
    /// </summary>
    int _stage = 0;

    /// <summary>
    /// Number of blocks one non-member hit reaches along the path, including the current block; 0
    /// or 1 means a single block.
    /// </summary>
    int valueMultiple = 0;

    bool _isattackBoss = false;

    /// <summary>
    /// Copy of valueMultiple taken at the moment of the kill, so the delayed DestroyHitBlocks uses
    /// the value that caused it.
    /// </summary>
    int pendingMultiple = 0;

    bool _isTreasure;

    void Start()
    {
        staticScripts = this;
    }

    public int StageNumber
    {
        get { return deep; }
    }

    /// <summary>
    /// Resets to depth 0. Pending destroy invokes are cancelled first so they cannot run against
    /// the list that is about to be rebuilt. Saves are cleared, and all block objects are destroyed
    /// before InitValue replaces the list. The boss is not in the list; CreateNew hides it.
    /// </summary>
    public void ReturnGame()
    {
        CancelInvoke("DestroyBlockBoss");
        CancelInvoke("DestroyHitBlocks");
        deep = 0;
        PlayerPrefs.SetInt("deep", deep);
        PlayerPrefs.DeleteKey("stage");
        PlayerPrefs.DeleteKey("stage1");
        foreach (var item in lstBlock)
        {
            Destroy(item.gameObject);
        }
        lstBlock.Clear();
        InitValue();
        CreateNew();
        SetPos();
        _isreturn = false;
    }

    /// <summary>
    /// The return button appears only once deep has reached startStageReturn.
    /// </summary>
    void UpdateDeep()
    {
        txtDeep1.SetText(deep.ToString());
        if (deep >= startStageReturn)
        {
            BtReturnGame.SetActive(true);
        }
        else
        {
            BtReturnGame.SetActive(false);
        }
    }

    /// <summary>
    /// True while any block is still animating toward its NewPos.
    /// </summary>
    public bool IsMoveBlock()
    {
        for (int i = 0; i < lstBlock.Count; i++)
        {
            if (lstBlock[i].IsMove)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Coin reward grows geometrically: coinBase * coinRate^stage up to stage 160, then coinRate2
    /// takes over for the extra stages. For example, stage 170 gives coinBase * coinRate^160 *
    /// coinRate2^10, floored to a whole number.
    /// </summary>
    public double CalCoinValue(int stage)
    {
        double coin = 0;
        if (stage <= 160)
        {
            coin = coinBase * System.Math.Pow(coinRate, stage);
        }
        else
        {
            coin = coinBase * System.Math.Pow(coinRate, 160) * System.Math.Pow(coinRate2, (stage - 160));
        }
        coin = System.Math.Floor(coin);
        return coin;
    }

    /// <summary>
    /// Same two-phase growth as CalCoinValue, using the HP base and rates.
    /// </summary>
    public double CalHpValue(int stage)
    {
        double hpMax = 0;
        if (stage <= 160)
        {
            hpMax = hpBase * System.Math.Pow(hpRate, stage);
        }
        else
        {
            hpMax = hpBase * System.Math.Pow(hpRate, 160) * System.Math.Pow(hpRate2, (stage - 160));
        }
        hpMax = System.Math.Floor(hpMax);
        return hpMax;
    }

    /// <summary>
    /// Runs its body once per instance. It reads the "masterstage" resource, whose first JSON
    /// element holds nine numbers in a fixed order: HP base, rate and rate2; coin base, rate and
    /// rate2; then the normal, treasure and ore weights. It then restores deep from PlayerPrefs.
    /// </summary>
    void LoadData()
    {
        if (!_isload)
        {
            _isload = true;
            TextAsset txt = (TextAsset)Resources.Load("masterstage");
            JSONObject j = new JSONObject(txt.text, -2, false, false);
            var j1 = j.list[0];
            // Invariant culture makes the decimal point parse the same on any device locale.
            hpBase = float.Parse(j1.list[0].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            hpRate = float.Parse(j1.list[1].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            hpRate2 = float.Parse(j1.list[2].ToString(), System.Globalization.CultureInfo.InvariantCulture);

            coinBase = float.Parse(j1.list[3].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            coinRate = float.Parse(j1.list[4].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            coinRate2 = float.Parse(j1.list[5].ToString(), System.Globalization.CultureInfo.InvariantCulture);

            normalRate = float.Parse(j1.list[6].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            treasureRate = float.Parse(j1.list[7].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            oreRate = float.Parse(j1.list[8].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            if (PlayerPrefs.HasKey("deep"))
            {
                deep = PlayerPrefs.GetInt("deep");
            }
            else
            {
                deep = 0;
            }
        }
    }

    /// <summary>
    /// Starts a fresh, empty block list, so any old blocks must already be destroyed. UpdateDeep
    /// relies on deep already being loaded or reset.
    /// </summary>
    void InitValue()
    {
        IsDelay = true;
        UpdateDeep();
        lstBlock = new List<BlockScripts>();
        IsLeft = true;
        countDisable = 0;
        nBlockPerDeep = ColNum;
    }

    /// <summary>
    /// Order matters: LoadData supplies the rates and deep, InitValue makes the list, the build
    /// fills it, and only then can SetPos read lstBlock[index].
    /// </summary>
    public void StartCreateBox()
    {
        LoadData();
        InitValue();
        if (PlayerPrefs.HasKey("stage"))
        {
            string s = PlayerPrefs.GetString("stage");
            LoadSaveStage(s);
        }
        else
        {
            CreateNew();
        }
        SetPos();
    }

    /// <summary>
    /// Rebuilds the grid from the saved "stage" string, using one block type per list slot.
    /// SaveData writes a trailing comma, so Split yields an extra empty element, which the i *
    /// ColNum + j index never reaches.
    /// </summary>
    void LoadSaveStage(string s)
    {
        blockBoss.gameObject.SetActive(false);
        // Centers the row on this transform: with ColNum 5 this is 2, giving column offsets -2 to
        // 2 times distanceX.
        int distanceProfile = (int)Mathf.Floor(ColNum / 2);
        string[] array = s.Split(',');

        _stage = deep;
        bool isBoss = false;
        for (int i = 0; i < LayerNum; i++)
        {
            float y = transform.position.y - i * Common.distanceLayer;
            // The boss takes this layer and its own stage number. Once isBoss is set, every later
            // row is pushed down one layer, so the boss sits between two rows.
            if ((_stage + 1) % stageBoss == 0)//boss Stage
            {
                blockBoss.transform.position = new Vector3(0, y, 0);
                blockBoss.InitBlock(CalHpValue(_stage), CalCoinValue(_stage), _stage, 0,true);
                blockBoss.gameObject.SetActive(true);
                _stage++;
                if (_stage > 9999)
                {
                    _stage = 9999;
                }
                isBoss = true;
            }

            if (isBoss)
            {
                y = transform.position.y - (i + 1) * Common.distanceLayer;
            }

            for (int j = 0; j < ColNum; j++)
            {
                float x = transform.position.x + (j - distanceProfile) * Common.distanceX;
                GameObject go = (GameObject)Instantiate(Block, new Vector3(x, y, 0), Quaternion.identity);
                go.transform.parent = this.transform;
                BlockScripts b = go.GetComponent<BlockScripts>();
                int type = int.Parse(array[i * ColNum + j]);
                b.InitBlock(CalHpValue(_stage), CalCoinValue(_stage), _stage, type,false);                
                lstBlock.Add(b);
            }
            _stage++;
            if (_stage > 9999)
            {
                _stage = 9999;
            }
        }
        SetLayerBlock();
    }

    /// <summary>
    /// Builds a fresh grid starting at stage deep, with the same layout as LoadSaveStage but with
    /// random types from GetTypeBlock.
    /// </summary>
    void CreateNew()
    {
        blockBoss.gameObject.SetActive(false);
        int distanceProfile = (int)Mathf.Floor(ColNum / 2);
        _stage = deep;
        bool isBoss = false;
        for (int i = 0; i < LayerNum; i++)
        {
            float y = transform.position.y - i * Common.distanceLayer;

            if ((_stage + 1) % stageBoss == 0)
            {
                blockBoss.transform.position = new Vector3(0, y, 0);
                blockBoss.InitBlock(CalHpValue(_stage), CalCoinValue(_stage), _stage, 0,true);
                blockBoss.gameObject.SetActive(true);
                _stage++;
                isBoss = true;
            }

            if (isBoss)
            {
                y = transform.position.y - (i + 1) * Common.distanceLayer;
            }

            for (int j = 0; j < ColNum; j++)
            {
                float x = transform.position.x + (j - distanceProfile) * Common.distanceX;
                GameObject go = (GameObject)Instantiate(Block, new Vector3(x, y, 0), Quaternion.identity);
                go.transform.parent = this.transform;
                BlockScripts b = go.GetComponent<BlockScripts>();

                int type = GetTypeBlock(_stage);
                b.InitBlock(CalHpValue(_stage), CalCoinValue(_stage), _stage, type,false);
                lstBlock.Add(b);
            }
            _stage++;
            if (_stage > 9999)
            {
                _stage = 9999;
            }
        }
        SetLayerBlock();
    }

    /// <summary>
    /// Places the hero from the "stage1" save, which holds index, direction and the count for the
    /// current row. Without a save the hero starts on index 4 facing left.
    /// </summary>
    void SetPos()
    {
        Vector3 pos = Vector3.zero;
        _isattackBoss = false;
        if (PlayerPrefs.HasKey("stage1"))
        {
            string s = PlayerPrefs.GetString("stage1");
            string[] arr = s.Split(',');
            index = int.Parse(arr[0]);
            // bool.ToString writes "True" or "False", hence the lowercase compare.
            if (arr[1].ToLower() == "true")
            {
                IsLeft = true;
            }
            else
            {
                IsLeft = false;
            }
            countDisable = int.Parse(arr[2]);

            // An active boss above the top row means the save was made while the hero was on the
            // boss, so the hero goes back onto it and the row count restarts.
            if (blockBoss.IsActive)
            {
                if (blockBoss.transform.position.y > lstBlock[0].transform.position.y)
                {
                    _isattackBoss = true;
                    pos = blockBoss.transform.position;
                    countDisable = 0;
                }
            }
        }
        else
        {
            index = 4;
        }

        if (IsLeft)
        {
            Player.transform.eulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            Player.transform.eulerAngles = new Vector3(0, 180, 0);
        }
        if (!_isattackBoss)
        {
            pos = lstBlock[index].NewPos;
        }

        if (IsLeft)
        {
            pos += heroOffsetLeft;
        }
        else
        {
            pos += heroOffsetRight;
        }
        Player.SetPos(pos, IsLeft);
    }

    /// <summary>
    /// Draws a block type for a new row. Type 0 is normal, 1 to 5 are ore types and 6 is treasure.
    /// The weights are scaled by 1000 and the draw is truncated to an integer.
    /// </summary>
    int GetTypeBlock(int stage)
    {
        int type = 0;
        float rateT = treasureRate * 1000;
        // The UpGoldRate skill raises the ore weight proportionally: oreRate * (1 + skill value).
        float rateO = oreRate + oreRate * GameManager.staticScripts.GetValueSkill(SkillType.UpGoldRate);
        rateO *= 1000;
        float rateN = normalRate * 1000;
        float total = rateN;
        // Until the KeyTutorial7 flag is saved, treasure weight is dropped from the total;
        // CreateNewBlock sets that flag at stage 50.
        if (!PlayerPrefs.HasKey(Common.KeyTutorial7))
        {
            rateT = 0;
            total += rateO;
        }
        else
        {
            total += rateO + rateT;
        }
        int temp = Common.RandomInt(0, int.Parse(System.Math.Floor(total).ToString()));
        if (temp < rateN)
        {
            type = 0;
        }
        else if (temp < rateN + rateO)
        {
            // Picks an ore type by cumulative weights 10, 18, 24, 28, 30. For example, a draw of
            // 12 fails at 10 and passes at 18, giving type 2; a draw of 30 or more matches none
            // and falls through to type 6.
            int temp1 = Common.RandomInt(0, 30);
            int t = 0;
            for (int i = 0; i < 5; i++)
            {
                t += oreTypeRate[i];
                if (temp1 < t)
                {
                    type = i + 1;
                    return type;
                }
            }
            type = 6;
        }
        else
        {
            type = 6;
        }
        return type;
    }

    /// <summary>
    /// Persists the depth, then one type per slot with -1 for destroyed blocks, then the hero state
    /// as "index,IsLeft,countDisable" for SetPos.
    /// </summary>
    void SaveData()
    {
        PlayerPrefs.SetInt("deep", deep);
        string strSave = string.Empty;
        for (int i = 0; i < lstBlock.Count; i++)
        {
            if (lstBlock[i].IsActive)
            {
                strSave += lstBlock[i].GetTypeBlock + ",";
            }
            else
            {
                strSave += "-1" + ",";
            }
        }
        PlayerPrefs.SetString("stage", strSave);
        PlayerPrefs.SetString("stage1", index + "," + IsLeft + "," + countDisable);
    }

    public void SetMultiple(float value)
    {
        valueMultiple = (int)value;
    }

    /// <summary>
    /// Damages the current block, or the boss in boss mode. Destruction is delayed 0.1 s through
    /// Invoke, with IsDelay set in the meantime.
    /// </summary>
    public void AttackBlock(double dmg, bool isMember)
    {
        if (!_isattackBoss)//attack normal stage
        {
            lstBlock[index].Hp -= dmg;
            lstBlock[index].AttackBlock(isMember);
            if (valueMultiple > 0 && !isMember)
            {
                int cNumofblock = countDisable;
                int iMultiple = index;
                bool isLeftMulti = IsLeft;
                // Walks the valueMultiple - 1 blocks after the current one along the snake path
                // without moving the hero. Example with 5 columns, facing left, index 1 and 3
                // blocks already cleared: the first step gives count 4 and slot 0; the next step
                // ends the row, so the count resets, direction flips and the slot jumps to 5, the
                // same column one row down.
                for (int i = 0; i < valueMultiple - 1; i++)
                {
                    cNumofblock += 1;
                    if (cNumofblock != nBlockPerDeep)
                    {
                        if (isLeftMulti)
                        {
                            iMultiple -= 1;
                        }
                        else
                        {
                            iMultiple += 1;
                        }
                    }
                    else if (cNumofblock == nBlockPerDeep)
                    {
                        cNumofblock = 0;
                        isLeftMulti = !isLeftMulti;
                        iMultiple += nBlockPerDeep;
                    }
                    int st = lstBlock[iMultiple].GetStageBlock;
                    // A stage that is a nonzero multiple of stageBoss is the row just below the
                    // boss, so a splash reaching it while the boss is up hits the boss instead and
                    // stops.
                    if (st % stageBoss == 0 && st != 0 && blockBoss.IsActive)
                    {
                        blockBoss.Hp -= dmg;
                        blockBoss.AttackBlock(isMember);
                        break;
                    }
                    lstBlock[iMultiple].Hp -= dmg;
                    lstBlock[iMultiple].AttackBlock(isMember);
                }
            }

            if (lstBlock[index].Hp <= 0)
            {
                IsDelay = true;
                pendingMultiple = valueMultiple;                
                Invoke("DestroyHitBlocks", 0.1f);
            }
        }
        else//attack boss stage
        {
            blockBoss.Hp -= dmg;
            blockBoss.AttackBlock(isMember);
            if (blockBoss.Hp <= 0)
            {
                IsDelay = true;
                Invoke("DestroyBlockBoss", 0.1f);
            }
        }
    }

    /// <summary>
    /// Runs after the boss dies in boss mode. The path reverses, and the hero restarts at index 4
    /// when going left or index 0 when going right, the end the row is entered from. The hero then
    /// jumps one step.
    /// </summary>
    void DestroyBlockBoss()
    {
        DestroyBoss();
        IsLeft = !IsLeft;
        if (IsLeft)
        {
            index = 4;
        }
        else
        {
            index = 0;
        }
        _isattackBoss = false;
        StartMoveBlock();
        ScrollBackground.staticScripts.MoveBackground();
        _isNewStage = false;
        CheckStage();
        MoveHero(1,false);
        lstBlock[index].SetTarget();
        SaveData();
    }



    /// <summary>
    /// Destroys the hit block and then keeps destroying while the next block on the path is also
    /// dead, up to pendingMultiple blocks in total. It then handles a boss killed by splash, moves
    /// the stack if a row ended, and jumps the hero, or targets the boss when the next stage is a
    /// boss stage.
    /// </summary>
    void DestroyHitBlocks()
    {
        _isTreasure = false;
        int tmpidex = index;
        DestroyBlock();
        if (pendingMultiple > 0)
        {
            for (int i = 0; i < pendingMultiple - 1; i++)
            {
                if (lstBlock[index].Hp <= 0)
                {
                    DestroyBlock();
                }
                else
                {
                    break;
                }
            }
        }
        pendingMultiple = 0;

        if (blockBoss.Hp <= 0 && blockBoss.IsActive)
        {
            DestroyBoss();
        }

        // Jump distance is how many slots index moved, reduced by one row width when it reaches
        // nBlockPerDeep or more.
        int abs = System.Math.Abs(index - tmpidex);
        if (abs >= nBlockPerDeep)
        {
            abs -= nBlockPerDeep;
        }

        if (_isNewStage)
        {
            _isNewStage = false;
            CheckStage();
            StartMoveBlock();
            ScrollBackground.staticScripts.MoveBackground();
        }
        if ((deep + 1) % stageBoss == 0)//target boss and hero follow
        {
            _isattackBoss = true;
            blockBoss.SetTarget();
            MoveHero(abs,true);
        }
        else
        {
            _isattackBoss = false;
            MoveHero(abs,false);
            lstBlock[index].SetTarget();
        }

        SaveData();

    }

    /// <summary>
    /// Disables the current block and advances along the row. Treasure blocks (type 6) get no dust
    /// effect.
    /// </summary>
    public void DestroyBlock()
    {
        AchivementManager.staticScripts.UpdateValueAchive(AchiveType.DestroyBlocks, 1, true);
        lstBlock[index].SetDisable();
        if (lstBlock[index].GetTypeBlock != 6)
        {
            GameObject goEffect = PoolEffectTap.staticScripts.GetEffectDust();
            // Rounds index down to a multiple of five, for example 7 to 5, and uses that block's
            // sorting order minus one so the dust draws behind it.
            int lineH = index / 5;
            lineH *= 5;
            goEffect.GetComponent<EffectDestroyBlock>().SetOrderLayer(lstBlock[lineH].SortingLayerBlock - 1);
            goEffect.transform.position = lstBlock[index].gameObject.transform.position - new Vector3(0f, 0.3f, 0f);
            goEffect.SetActive(true);
        }
        countDisable += 1;
        if (countDisable != nBlockPerDeep)
        {
            if (IsLeft)
            {
                index -= 1;
            }
            else
            {
                index += 1;
            }
        }
        else
        {
            _isNewStage = true;
            deep += 1;
            RankingScripts.staticScript.UpdateScore(deep);
            UpdateDeep();
            countDisable = 0;
            IsLeft = !IsLeft;
            MoveBlock();
        }
        SoundScripts.Sound.PlayDestroyBlock();
    }

    /// <summary>
    /// Counts the boss as a stage and raises every block one layer to fill the gap the boss leaves.
    /// </summary>
    void DestroyBoss()
    {
        blockBoss.SetDisable();
        GameObject goEffect = PoolEffectTap.staticScripts.GetEffectDestroyBoss();
        goEffect.GetComponent<EffectDestroyBlock>().SetOrderLayer(blockBoss.SortingLayerBlock - 1);
        goEffect.transform.position = blockBoss.transform.position - new Vector3(0f, 0.3f, 0f);
        goEffect.SetActive(true);
        deep += 1;
        RankingScripts.staticScript.UpdateScore(deep);
        UpdateDeep();
        MoveBlockBoss();
        SoundScripts.Sound.PlayDestroyBlock();
        _isNewStage = true;
    }

    /// <summary>
    /// Lowest row's y before the stack moves; the recycled row is placed there.
    /// </summary>
    float posmax = 0;

    /// <summary>
    /// Raises the target position of every row but the first by one layer. The repeated swaps then
    /// bubble the cleared first row to the end, for example rows 0,1,2 become 1,2,0, so no blocks
    /// are created or destroyed.
    /// </summary>
    void MoveBlock()
    {
        posmax = lstBlock[lstBlock.Count - 1].transform.position.y;
        for (int i = nBlockPerDeep; i < lstBlock.Count; i++)
        {
            lstBlock[i].NewPos = lstBlock[i].NewPos + new Vector3(0, Common.distanceLayer, 0);
        }
        int index1 = 0;
        for (int i = 0; i < LayerNum - 1; i++)
        {
            for (int j = 0; j < nBlockPerDeep; j++)
            {
                index1 = i * nBlockPerDeep + j;
                BlockScripts b = lstBlock[index1];
                lstBlock[index1] = lstBlock[index1 + nBlockPerDeep];
                lstBlock[index1 + nBlockPerDeep] = b;
            }
        }
        if (blockBoss.IsActive)
        {
            blockBoss.NewPos = blockBoss.NewPos + new Vector3(0, Common.distanceLayer, 0);
        }
        CreateNewBlock();
    }

    /// <summary>
    /// Reinitializes the recycled last row with stage _stage at posmax. If that stage is a boss
    /// stage, the boss takes posmax and the row goes one layer lower.
    /// </summary>
    void CreateNewBlock()
    {
        if ((_stage + 1) % stageBoss == 0)
        {
            blockBoss.transform.position = new Vector3(0, posmax, 0);
            blockBoss.InitBlock(CalHpValue(_stage), CalCoinValue(_stage), _stage, 0,true);
            blockBoss.gameObject.SetActive(true);
            _stage++;
            if (_stage > 9999)
            {
                _stage = 9999;
            }

            posmax -= Common.distanceLayer;
        }
        int temp = -1;

        // At stage 50, the first time only, one random slot of the new row is forced to treasure
        // and the tutorial flag is saved, which also enables treasure in GetTypeBlock.
        if (_stage == 50 && !PlayerPrefs.HasKey(Common.KeyTutorial7))
        {
            PlayerPrefs.SetInt(Common.KeyTutorial7, 1);
            temp = Common.RandomInt(lstBlock.Count - nBlockPerDeep, lstBlock.Count);
        }
        for (int i = lstBlock.Count - nBlockPerDeep; i < lstBlock.Count; i++)
        {
            int type = GetTypeBlock(_stage);
            if (temp != -1 && temp == i)
            {
                type = 6;//treasure
            }
            lstBlock[i].transform.position = new Vector3(lstBlock[i].transform.position.x, posmax, 0);
            lstBlock[i].InitBlock(CalHpValue(_stage), CalCoinValue(_stage), _stage, type,false);
        }
        _stage++;
        if (_stage > 9999)
        {
            _stage = 9999;
        }
        SetLayerBlock();
    }

    /// <summary>
    /// Assigns sorting orders from 500 downward in steps of 10, top row first and right to left
    /// within a row. The boss is slotted in just before the first row whose stage is a nonzero
    /// multiple of stageBoss. With 5 columns, row 0 gets 500 to 460, and if row 1 is stage 10 the
    /// boss gets 450.
    /// </summary>
    void SetLayerBlock()
    {
        d = 500;
        bool hasBoss = false;
        int ck= lstBlock[0].GetStageBlock;
        for (int i = 0; i < LayerNum; i++)
        {
            ck = lstBlock[i * nBlockPerDeep].GetStageBlock;
            if (ck % stageBoss == 0 && !hasBoss && ck != 0)
            {
                hasBoss = true;
                blockBoss.SetLayer1(d);
                d -= 10;
            }

            for (int j = ColNum - 1; j >= 0; j--)
            {
                lstBlock[i * nBlockPerDeep + j].SetLayer1(d);
                d -= 10;
            }
        }
    }

    /// <summary>
    /// Triggers depth-based events: the return confirmation at 9999, the rating panel from 60 until
    /// KeyTutorial8 is saved, tutorials at 10, 20 and 100, and the stage achievement.
    /// </summary>
    void CheckStage()
    {
        if (deep >= 9999)
        {
            ReturnGameScripts.staticScripts.ConfirmReturn();
        }
        if (deep >= 60 && !PlayerPrefs.HasKey(Common.KeyTutorial8))
        {
            pRateGame.SetActive(true);
        }

        //tutorial
        if (deep >= 10)
        {
            TutorialScripts.staticScript.Tutorial4();
        }
        if (deep >= 20)
        {
            TutorialScripts.staticScript.Tutorial5();
        }
        if (deep >= 100)
        {
            TutorialScripts.staticScript.Tutorial9();
        }
        AchivementManager.staticScripts.UpdateValueAchive(AchiveType.ReachStage,deep, false);
    }

    /// <summary>
    /// Faces the hero and jumps it onto the boss or the current block; y is passed to Jump as the
    /// step count.
    /// </summary>
    void MoveHero(int y, bool moveToBoss)
    {
        if (IsLeft)
        {
            Player.transform.eulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            Player.transform.eulerAngles = new Vector3(0, 180, 0);
        }
        if (moveToBoss)
        {
            Vector3 pos = blockBoss.NewPos;
            if (IsLeft)
            {
                pos += heroOffsetLeft;
            }
            else
            {
                pos += heroOffsetRight;
            }
            Player.Jump(pos, IsLeft,y);
        }
        else
        {
            Vector3 pos = lstBlock[index].NewPos;
            if (IsLeft)
            {
                pos += heroOffsetLeft;
            }
            else
            {
                pos += heroOffsetRight;
            }
            Player.Jump(pos, IsLeft, y);
        }
    }

    /// <summary>
    /// Called when the boss dies: every block moves up one layer into the space the boss occupied.
    /// </summary>
    void MoveBlockBoss()
    {
        for (int i = 0; i < lstBlock.Count; i++)
        {
            lstBlock[i].NewPos = lstBlock[i].NewPos + new Vector3(0, Common.distanceLayer, 0);
        }
    }

    /// <summary>
    /// Starts the animation toward the NewPos values set by MoveBlock or MoveBlockBoss.
    /// </summary>
    void StartMoveBlock()
    {
        for (int i = 0; i < lstBlock.Count; i++)
        {
            lstBlock[i].MoveToNewPos();
        }
        if (blockBoss.IsActive)
        {
            blockBoss.MoveToNewPos();
        }
    }
}
