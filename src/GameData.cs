/*
 * Builds and recycles the level's monster pool, shows prop boxes near the player and plays revival
 * effects. LoadPropBoxes reads AwardPosList, so that list must be filled before it runs.
 * GetOriginalMonsters keeps the first original children for the level, destroys the rest, and
 * fills the pool up to MaxMonsterCount with random clones of the kept ones. RandomReliveMonster
 * spends whole units of AliveIncre, each reviving a monster whose State is false at a random
 * BornPosList position. Several private fields are loop counters shared between methods, and each
 * method resets them before use.
 */
using UnityEngine;
using System.Collections;

public class GameData: MonoBehaviour {
    public int AllMonsterCount;           //怪物总数
    /// <summary>
    /// Only read and decremented here: one revival per whole unit, with the fraction kept, so 2.7
    /// gives two revivals and leaves 0.7.
    /// </summary>
    public float AliveIncre;               //怿物复活速度累积

    /// <summary>
    /// Set in ConformAppearMonster to a quarter of AllMonsterCount, then split 30, 50 and 20
    /// percent across the three AliveSpeed values.
    /// </summary>
    private float monCountMinute;             //每分钟怪物数/怪物出现速度
    public float AliveSpeed_1;                //25秒内 出现怪物速度
    public float AliveSpeed_2;                //10秒内 出现怪物速度
    public float AliveSpeed_3;                //15秒内 出现怪物速度

    private int AliveIndex;					  //复活怪物编号索引
    private int randomNum;                    //随机数
    private int levelNum;					  //当前关卡编号
    /// <summary>
    /// Last original child index kept; originals are children 0..AllowMonIndex, so level 0 keeps 22
    /// of them.
    /// </summary>
    private int AllowMonIndex;                //怪物最大编号 见方法外描
    private int MonIndex;					  //怪物编号索引
    private int MaxMonsterCount;			//场景最大生成怪物数目

    public bool ifAllowSuper;                 //是否允许出现超级怪物

    public ArrayList BornPosList;             //怪物初始位置集合 调用之前写入
    public ArrayList AwardPosList;            //宝箱位置集合 调用之前写入

    //自定义二维属性数组 存储道具位置 及 道具类型是否可用
    private PropPos[] AllowPropPos;
    
    //自定义道具宝箱类 一次只能出现4个宝箱 重用 
    public PropBox[] PropBoxes;

    private int propIndex;					  //当前激活宝箱索引  
    private int PPosIndex;					  //可用道具位置索引
    private float PPosDis;					//宝箱距离人物距离
    
    public GameObject Monsters;			    //所有怪物的父物体
    public Monster[] AllMonsters;				//所有存在的怪物组合数组

    /// <summary>
    /// Flipped before each fallback scan, so successive scans alternate between front-to-back and
    /// back-to-front.
    /// </summary>
    private bool ifFront;                 //随机失败后，标识在前向后判断 还是 后向前已判断
    public Player Role;                   //玩家
    public Transform ReliveEffObj;                 //复活的特效父物体
    private ParticleSystem[] ReliveEffect;				//复活的特效组合数组
    private float dis;						//储存玩家与怪物的距离
    private int ReEffIndex;					//查找可用的怪物复活特效索引
    private bool ifAliveSucc;				//标识随机怪物是否成功

    

    //加载道具 并初始化设定为不可用
    //游戏开始前 执行
    public void LoadPropBoxes(){
        for (propIndex = 0; propIndex < PropBoxes.Length; propIndex++){
            PropBoxes[propIndex].gameObject.SetActive(false);   //游戏初始化 道具不可用
        }
        //设置道具位置 及类型为可用
        AllowPropPos = new PropPos[AwardPosList.Count] ;
        // Entries must be boxed Vector3 values, or the cast throws.
        for (propIndex = 0; propIndex < AllowPropPos.Length; propIndex++){
            AllowPropPos[propIndex] = new PropPos();
            AllowPropPos[propIndex].pos = (Vector3)AwardPosList[propIndex];
        }
        // The list is emptied after copying, so a second call builds an empty AllowPropPos and
        // RandomProp then finds nothing.
        AwardPosList.Clear() ;
    }
    //加载怪物复活特效
    //游戏开始前 执行
    public void LoadReliveEffect(){
        // One slot per direct child of ReliveEffObj; a child without a ParticleSystem leaves its
        // slot null.
        ReliveEffect = new ParticleSystem[ReliveEffObj.childCount];
        for (ReEffIndex = 0; ReEffIndex < ReliveEffect.Length; ReEffIndex++){
            ReliveEffect[ReEffIndex] = ReliveEffObj.GetChild(ReEffIndex).GetComponent<ParticleSystem>();
        }
    }
    //玩家行走时 随机显示道具
    public void RandomProp(){
        //查找玩家附近道具位置
        for (propIndex = 0, PPosIndex = 0; PPosIndex < AllowPropPos.Length; PPosIndex++){
            // The nearness test is a square, not a circle: x and z must each lie strictly within 6
            // units of the player, so an offset of (5, 5) counts and 6 on either axis does not.
            PPosDis = AllowPropPos[PPosIndex].pos.x - Role.transform.position.x;
            if (PPosDis > -6 && PPosDis < 6){
                PPosDis = AllowPropPos[PPosIndex].pos.z - Role.transform.position.z;
                if (PPosDis > -6 && PPosDis < 6){
                    // Slots fill from 0 on every call, so earlier placements are overwritten and
                    // slots past the last match keep their previous state.
                    PropBoxes[propIndex].gameObject.SetActive(true);
                    PropBoxes[propIndex].transform.position = AllowPropPos[PPosIndex].pos;
                    PropBoxes[propIndex].IfEnable = true;
                    propIndex++;
                    // At most four boxes per call, so PropBoxes needs four entries whenever four
                    // or more positions are near.
                    if (propIndex >= 4){
                        return;
                    }
                }
            }
        }
    }
    //敌人摧毁道具
    public void DisAllProp(){
        for (propIndex = 0; propIndex < PropBoxes.Length; propIndex++){
            if (PropBoxes[propIndex].gameObject.activeSelf){
                PropBoxes[propIndex].gameObject.SetActive(false);
            }
        }
    }
    //加载原始怪物 生成后限制最大数量 
    //游戏开始前 执行
    public void GetOriginalMonsters(int levelIndex){
        levelNum = levelIndex;              //初始化关卡编号
        // Must run first: it sets AllowMonIndex and MaxMonsterCount, which both loops below use.
        ConformAppearMonster() ;                //确定可出现编号 及本关需出现的怪物总数
        //摧毁不用的怪物道具 
        for (MonIndex = AllowMonIndex + 1; MonIndex < Monsters.transform.childCount; MonIndex++){
            // Destroy is deferred until after the current frame, so childCount and the child
            // indices stay stable during this loop.
            DestroyObject(Monsters.transform.GetChild(MonIndex).gameObject);
        }

        //初始化怪物数组 为最大数量
        AllMonsters = new Monster[MaxMonsterCount];

        //引用原始怪物到 怪物数组
        for (MonIndex = 0; MonIndex <= AllowMonIndex; MonIndex++){
            // Each kept original gets its own Monster component with its slot index as Num, and is
            // deactivated once GetRayPos has run.
            AllMonsters[MonIndex] = Monsters.transform.GetChild(MonIndex).gameObject.AddComponent<Monster>();
            AllMonsters[MonIndex].Num = MonIndex;
            AllMonsters[MonIndex].levelNum = levelIndex;
            AllMonsters[MonIndex].gb = Monsters.transform.GetChild(MonIndex).gameObject;
            AllMonsters[MonIndex].GetRayPos();
            AllMonsters[MonIndex].gb.SetActive(false);
        }

        //随机仿照原始怪物生成 满足最大怪物数量
        while (MonIndex < MaxMonsterCount){
            //随机可用编号
            randomNum = Random.Range(0, AllowMonIndex +1);
            // Only originals are drawn as templates; Num is the template's index, so slot 40
            // cloned from original 3 gets Num 3.
            AllMonsters[MonIndex] = Instantiate<GameObject>(AllMonsters[randomNum].gb).GetComponent<Monster>();
            AllMonsters[MonIndex].Num = randomNum;
            //获取扫描点
            AllMonsters[MonIndex].GetRayPos();
            AllMonsters[MonIndex].gb.transform.parent = Monsters.transform;
            MonIndex++;
        }
    }
    //显示复活 怪物 复活时特效
    private void ShowAliveEffect(int showIndex){
        // Same square test as for props, but 8 units on both x and z.
        dis = Role.transform.position.x - AllMonsters[showIndex].gb.transform.position.x;
        if (dis > -8 && dis < 8){
            dis = Role.transform.position.z - AllMonsters[showIndex].gb.transform.position.z;
            if (dis > -8 && dis < 8){
                for (ReEffIndex = 0; ReEffIndex < ReliveEffect.Length; ReEffIndex++){
                    // The first idle particle system is moved and played; if all are playing, no
                    // effect appears.
                    if (!ReliveEffect[ReEffIndex].isPlaying){
                        ReliveEffect[ReEffIndex].transform.position = AllMonsters[showIndex].gb.transform.position;
                        ReliveEffect[ReEffIndex].Play();
                        break;
                    }
                }

            }
        }
    }
    //随机复活怪物 当怪物死亡数量大于1
    public void RandomReliveMonster(){
        while (AliveIncre >= 1){
            ifAliveSucc = false;            //初始化 标识随机怪物是否成功为fales
            //第一次 随机6次复活一个怪物
            for (AliveIndex = 0; AliveIndex < 6; AliveIndex++){
                // Up to six random picks over the whole pool; BornPosList must hold at least one
                // position.
                randomNum = Random.Range(0, AllMonsters.Length);
                if (AllMonsters[randomNum].State == false){
                    AliveIncre --;
                    AllMonsterCount--;
                    AllMonsters[randomNum].gb.transform.position = (Vector3)BornPosList[Random.Range(0, BornPosList.Count)];
                    AllMonsters[randomNum].Relive(ifAllowSuper);
                    ShowAliveEffect(randomNum) ;
                    ifAliveSucc = true;		//设置标识为随机成功
                    break;
                }
            }

            //第一次 随机怪物失败 会尝试延时后再复活
            if (!ifAliveSucc){
                //变更遍历顺序 看是否有可复活怪物
                ifFront = !ifFront;
                // Fallback after six misses: a full scan takes the first slot whose State is
                // false.
                if (ifFront){
                    for (AliveIndex = 0; AliveIndex < AllMonsters.Length; AliveIndex++){
                        if (AllMonsters[AliveIndex].State == false){
                            AliveIncre--;
                            AllMonsterCount--;
                            AllMonsters[AliveIndex].gb.transform.position = (Vector3)BornPosList[Random.Range(0, BornPosList.Count)];
                            AllMonsters[AliveIndex].Relive(ifAllowSuper);
                            ShowAliveEffect(AliveIndex);
                            ifAliveSucc = true;
                            break;
                        }
                    }
                }
                else{
                    for (AliveIndex = AllMonsters.Length -1 ; AliveIndex >= 0; AliveIndex--){
                        if (AllMonsters[AliveIndex].State == false){
                            AliveIncre--;
                            AllMonsterCount--;
                            AllMonsters[AliveIndex].gb.transform.position = (Vector3)BornPosList[Random.Range(0, BornPosList.Count)];
                            AllMonsters[AliveIndex].Relive(ifAllowSuper);
                            ShowAliveEffect(AliveIndex);
                            ifAliveSucc = true;
                            break;
                        }
                    }
                }
                //没有可复活的怪物 等待下次再复活
                if (!ifAliveSucc){
                    // No slot is revivable, so what AliveIncre still owes is kept for a later call
                    // instead of looping forever.
                    break;
                }
            }
        }
    }
    //设置可出现怪物最大编号
    private void ConformAppearMonster(){
        // Levels 0, 1 and 2 keep originals 0..21, 0..24 and 0..26; any other value, negative
        // included, keeps 0..27.
        switch (levelNum){
            case 0:     //当前关卡为第一关，设置最大编号索引为21
                AllowMonIndex = 21;
                break;
            case 1:     //当前关卡为第二关
                AllowMonIndex = 24;
                break;
            case 2:     //当前关卡为第三关
                AllowMonIndex = 26;
                break;
            default:    //当前关卡为第四关及以上
                AllowMonIndex = 27;
                break;
        }
        //设置最大怪物数
        MaxMonsterCount = 70 + levelNum;
        //设置总共怪物数
        AllMonsterCount = 150 +levelNum * 2 + Random.Range(0, 30);              
        //设置怪物在1分钟内重新复活数量                  
        monCountMinute = AllMonsterCount * 0.25f;                                   
        //设置三个时间段的怪物复活速度
        AliveSpeed_1 = monCountMinute * 0.3f / 25;
        // Example for level 0 with AllMonsterCount 160 (its range is 150..179, since the int max
        // is exclusive): monCountMinute is 40, AliveSpeed_1 = 40*0.3/25 = 0.48, AliveSpeed_2 =
        // 40*0.5/10 = 2, AliveSpeed_3 = 40*0.2/15 ≈ 0.53.
        AliveSpeed_2 = monCountMinute * 0.5f / 10;
        AliveSpeed_3 = monCountMinute * 0.2f / 15;
    }
}
