/*
 * Turns touches into movement, aim and camera flags on the player, and runs the blur fade and the
 * music toggle. OnGUI calls MobileControl, which clears the player's input flags and passes up to
 * two touches to CheckRocker. A touch in the left stick area sets Vertical and Horizontal, one in
 * the right area sets RotX and RotY, and any other touch outside the two ground panels becomes a
 * point-down position. Every hit test uses PointInRect, which reads a Rect's width and height as
 * its far edges rather than sizes, so the rectangles built in Start store edges.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUI : MonoBehaviour {
    public Player role;                       //玩家的引用


    //移动端 摇杆中心点图片 摇杆背景图片
    public Image Rocker_L;
    public Image Rocker_R;
    public Image Rocker_L_Center;
    public Image Rocker_R_Center;

    //场景下地面的碰撞面板
    public Image panel_1;
    public Image panel_2;
    /// <summary>
    /// These mark touch areas CheckRocker ignores; x and y are the near edges, width and height the
    /// far edges.
    /// </summary>
    private Rect Panel_1_Rect;
    private Rect Panel_2_Rect;

    public bool ifPlay;                       //如果失败或超过时间 则会标识为假 游戏也无法继续进行

	//移动端 摇杆矩形
	private Rect rockerRect_L;
	private Rect rockerRect_R;
    
    private Touch touch_1;                  //第一个手指 触控操作
    private Touch touch_2;                  //第二个手指 触控操作
    private Vector2 touchPos_1;             //第一个手指的屏幕坐标
    private Vector2 touchPos_2;             //第二个手指的屏幕坐标

    private Vector2 touchPosVect;           //储存触控点位置向量
    private Vector3 RockCen_L_OriPos;       //移动端摇杆中心点初始位置
    private Vector3 RockCen_R_OriPos;       //移动端摇杆中心点初始位置

    private float conPointAngle;            //触控点与摇杆中心 向量夹角
    /// <summary>
    /// Derived from the right rocker's height but used to scale distance on the left stick.
    /// </summary>
    private float RockerRadius;             //摇杆的半径长度
    
    public float disRate_L;                          //角度系数和距离系数 从而体现移动的时候速度为非匀速变化，离中心越远，移动越快
    public float disRate_R;                          //角度系数和距离系数 从而体现移动的时候速度为非匀速变化，离中心越远，移动越快


    // 音效 进入敌人警戒区、需要达到某个级别才能使用此道具、锁定敌人、恢复体力、宝箱开启、开启子弹无限、开启火力超猛
    public AudioSource btn_audio;
    public AudioSource error_audio;
    public AudioSource lock_audio;
    public AudioSource getHP_audio;
    public AudioSource getBox_audio;
    public AudioSource getBullet_audio;
    public AudioSource setJustin_audio;

    //增加血量 升级武器时特效
    public ParticleSystem Super_Coin_Eff_1;
    public ParticleSystem Super_Coin_Eff_2;

    public GameObject PausePanel;           //关卡过关面板
    public GameObject MonFinishPanel;           //消灭所有怪物后的过关面板
    public bool ifBackOrReplay;          //是否返回还是重新开始游戏 返回为真 处理不同情况
    public Image FuzzyBackImg;                  //模糊图片效果
    private Color FuzzyColor = Color.white;     //定义一个白色颜色变量
    private bool ifFuzzyWork = false;           //是否启用模糊效果
    private bool ifFuzzyShow;                   //是否即将显示模糊效果 或消失模糊效果

    public AudioSource BackMusic;               //背景音乐
    public Image Music_Btn;                     //音乐按钮样式
    public Sprite[] MusicPict;                  //音乐可启动与禁止两种样式
    public Sprite[] GunPict;                    //所有枪样式
    public Sprite[] PropPict;                   //两种宝箱道具样式
    public Image ExGunImg;                      //界面弹出枪图片样式
    public Animation ExGunAni;                  //武器弹出时动画
    public GameObject LockGun;					//需要代表等级才可解锁的枪
    public Image GetPropImg;
    public Text GetPropCount;
    public Animation GetPropAni;

    public Text LeftText;                       //左侧面板怪物剩余数量显示
    private bool ifRecorded = false;            //是否已记录进入右边摇杆之前 人物的方向
    public Material HillMat, SkyMat;            //天空与山坡两种不同材质图片
    public Sprite ReturnSprite,RestartSprite;   //游戏暂停时 暂停与继续按钮样式

    public Image  Alert_Menu;                   //警戒界面标识
    public Image Alert_Gun;                     //警戒界面枪标识
    void Start() {
        //开启双点触控 场景为摄像机绕人物转动
		Input.multiTouchEnabled = true;

        //初始化触控矩形
		rockerRect_L = new Rect (0, 0, Rocker_L.transform.position.x * 2.4f, Rocker_L.transform.position.y * 2.4f);
		// With the right rocker at (900, 100), this covers x 760..Screen.width and y 0..220.
		rockerRect_R = new Rect (Rocker_R.transform.position.x - Rocker_R.transform.position.y * 1.4f, 0, Screen.width, Rocker_R.transform.position.y * 2.2f);
        //初始化摇杆的半径长度
        RockerRadius = Rocker_R.transform.position.y * 0.8f;
        //记录摇杆中心点的初始位置
		RockCen_L_OriPos = Rocker_L_Center.transform.position;
		RockCen_R_OriPos = Rocker_R_Center.transform.position; 


        //初始化地面碰撞区域
        Panel_1_Rect = new Rect(
            panel_1.transform.position.x * 2 - Screen.width,
            panel_1.transform.position.y * 2 - Screen.height,
            Screen.width,
            Screen.height);
        // The y span is symmetric about the panel: with Screen.width 1000 and the panel at (800,
        // 300), the half-span is 200, giving y 100..500 and x 600..1000.
        Panel_2_Rect = new Rect(
            panel_2.transform.position.x * 2 - Screen.width,
            panel_2.transform.position.y - (Screen.width - panel_2.transform.position.x),
            Screen.width,
            panel_2.transform.position.y + (Screen.width - panel_2.transform.position.x));
        // The int overload excludes its max, so this is an even choice between two hill and sky
        // looks written into the materials.
        if (Random.Range(0, 2) == 1){
            HillMat.SetTextureScale("_MainTex", new Vector2(1, 0.8f));
            HillMat.SetTextureOffset("_MainTex", Vector2.zero);
            SkyMat.color = new Color(0.015f, 0.617f, 0.851f, 1f);
        }
        else{
            HillMat.SetTextureScale("_MainTex", new Vector2(1, 1.1f));
            HillMat.SetTextureOffset("_MainTex", new Vector2(0, 0.4f));
            SkyMat.color = new Color(0.714f, 0.941f, 0.949f, 1f);
        }
    }

    //执行模糊效果 以及 执行移动端控制
	void OnGUI(){
        // OnGUI can run several times per frame, once per GUI event, so input is recomputed that
        // often and the fade steps per call, not per second.
        MobileControl();
        if (ifFuzzyWork){
            if (ifFuzzyShow){
                // Fading in takes 20 calls; the last one writes full alpha and stops.
                FuzzyColor.a += 0.05f;
                if (FuzzyColor.a >= 1){
                    ifFuzzyWork = false;
                    FuzzyBackImg.color = FuzzyColor;
                }
                else{
                    FuzzyBackImg.color = FuzzyColor;
                }
            }
            else{
                // Fade-out ends by hiding the image without writing the last alpha.
                FuzzyColor.a -= 0.05f;
                if (FuzzyColor.a <= 0){
                    ifFuzzyWork = false;
                    FuzzyBackImg.gameObject.SetActive(false);
                }
                else{
                    FuzzyBackImg.color = FuzzyColor;
                }
            }
        }
	}

    //移动端的操作 按下摇杆 摇杆无法回中  角色继续移动
    private void MobileControl(){
        // Flags are cleared on every call, so movement and attack last only while a finger stays
        // on a stick.
        role.ifWalk = false;
        role.ifAttack = false;
		role.Vertical = 0;
        role.Horizontal = 0;
        role.ifPointDown = false;
        if (Input.touchCount > 0){
            touch_1 = Input.GetTouch(0);
            touchPos_1 = touch_1.position;
            CheckRocker(touchPos_1);
            // The second touch sees the flags set by the first, so it becomes a point-down only if
            // the first touch hit neither stick.
            if (Input.touchCount > 1){
                touch_2 = Input.GetTouch(1);
                touchPos_2 = touch_2.position;
                CheckRocker(touchPos_2);
            }
        }
        // While the right stick is free its knob recentres, and the current yaw is stored once per
        // release, because CheckRocker clears ifRecorded whenever the right stick is touched.
        if (!role.ifAttack){
            Rocker_R_Center.transform.position = RockCen_R_OriPos;
            if (!ifRecorded){
                role.oldRotY = role.transform.rotation.eulerAngles.y;
                ifRecorded = true;
            }
        }
        if (!role.ifWalk){
            Rocker_L_Center.transform.position = RockCen_L_OriPos;
        }
        // A point-down together with a stick press is cancelled and camera follow turned off, and
        // with no point-down follow is turned back on; pitch and roll are dropped in both cases,
        // keeping only yaw.
        if (role.ifPointDown){
            if (role.ifWalk || role.ifAttack){
                role.ifPointDown = false;
                role.CamFollow.enabled = false;
                if (role.transform.rotation.eulerAngles.x != 0 || role.transform.rotation.eulerAngles.z != 0){
                    role.transform.rotation = Quaternion.Euler(0, role.transform.rotation.eulerAngles.y, 0);
                }
            }
        }
        else{
            role.CamFollow.enabled = true;
            if (role.transform.rotation.eulerAngles.x != 0 || role.transform.rotation.eulerAngles.z != 0){
                role.transform.rotation = Quaternion.Euler(0, role.transform.rotation.eulerAngles.y, 0);
            }
        }
    }
    //检测触控点的坐标是否在左右两个矩阵内
    // 左边矩阵 遥感移动      右边矩阵 射击    其余矩形  点击界面消失
    private void CheckRocker(Vector2 currPos){
        if (PointInRect(currPos, rockerRect_L)){
            touchPosVect = new Vector2(currPos.x - Rocker_L.transform.position.x, currPos.y - Rocker_L.transform.position.y);
            conPointAngle = Vector2.Angle(Vector2.up, touchPosVect);
            disRate_L = touchPosVect.magnitude / RockerRadius;
            // Within 80 degrees of an axis: 0.5 minus 0.00625 per degree plus half the distance
            // ratio, capped at 1; between 80 and 100 degrees the axis stays 0. For example,
            // straight up at half radius gives 0.75, and 80 degrees at full radius gives 0.5.
            if (conPointAngle < 80){
                role.Vertical = 0.5f - conPointAngle *0.00625f + 0.5f * disRate_L;
                if (role.Vertical > 1){
                    role.Vertical = 1;
                }
            }
            else if (conPointAngle > 100){
                // Mirror of the case above: 180 degrees at half radius gives -0.5 - 0.25 = -0.75.
                role.Vertical = (conPointAngle - 100) * -0.00625f - 0.5f * disRate_L;
                if (role.Vertical < -1){
                    role.Vertical = -1;
                }
            }
            conPointAngle = Vector2.Angle(Vector2.right, touchPosVect);
            if (conPointAngle < 80){
                role.Horizontal = 0.5f - conPointAngle *0.00625f + 0.5f * disRate_L;
                if (role.Horizontal > 1){
                    role.Horizontal = 1;
                }
            }
            else if (conPointAngle > 100){
                role.Horizontal = (conPointAngle - 100) * -0.00625f - 0.5f * disRate_L;
                if (role.Horizontal < -1){
                    role.Horizontal = -1;
                }
            }
			role.ifWalk = true;
			Rocker_L_Center.transform.position = currPos;
		}else if (PointInRect(currPos, rockerRect_R)){
            touchPosVect = new Vector2(currPos.x - Rocker_R.transform.position.x, currPos.y - Rocker_R.transform.position.y);
            conPointAngle = Vector2.Angle(Vector2.up,touchPosVect);
            //角度系数
            disRate_R = touchPosVect.y / Rocker_R.transform.position.y;
            // Aim is the offset over the right rocker's height, clamped to -1..1 per axis; a touch
            // 50 px above and 150 px right of a rocker at height 100 gives RotX 0.5 and RotY 1.
            role.RotX =  disRate_R;
            if (role.RotX > 1){
                role.RotX = 1;
            }
            else if (role.RotX < -1){
                role.RotX = -1;
            }
            disRate_R = touchPosVect.x / Rocker_R.transform.position.y;
            role.RotY = disRate_R;
            if (role.RotY > 1){
                role.RotY = 1;
            }
            else if (role.RotY < -1){
                role.RotY = -1;
            }
            role.ifAttack = true;
			Rocker_R_Center.transform.position = currPos;
            ifRecorded = false;
        }
        else{
            if (PointInRect(currPos,Panel_1_Rect)){
                return;
            }
            if (PointInRect(currPos,Panel_2_Rect)) {
                return;
            }
            // Only a touch that no earlier touch turned into a stick press becomes a point-down,
            // and the left knob moves to it.
            if (!role.ifWalk && !role.ifAttack && !PointInRect(currPos,Panel_1_Rect) && !PointInRect(currPos,Panel_2_Rect)) {
                role.PointDownPos.x = currPos.x;
                role.PointDownPos.y = currPos.y;
                role.ifPointDown = true;
                Rocker_L_Center.transform.position = currPos;
            }
        }
    }

    //检测坐标是否在指定矩阵区域
    private bool PointInRect(Vector2 checkPos, Rect checkRect){
        // Inclusive on all sides: Rect(0, 0, 240, 288) accepts (240, 288) and rejects (241, 0).
        if (checkPos.x >= checkRect.x && checkPos.x <= checkRect.width && checkPos.y >= checkRect.y && checkPos.y <= checkRect.height){
            return true;
        }
        return false;
    }

    //如果需要显示模糊效果，且此界面已经显示 退出方法
    public void FuzzyWork(bool ifShow)
    {
        ifFuzzyWork = true;
        if (ifShow){
            // Showing while already visible does nothing, so the fade is not restarted from zero;
            // one still fading out fades in again from clear.
            if (FuzzyBackImg.gameObject.activeSelf && ifFuzzyShow){
                ifFuzzyWork = false;
                return;
            }
            FuzzyColor.a = 0;
        }else{
            // Hiding always restarts at full alpha and activates the image, so it fades out even
            // if it was already hidden.
            FuzzyColor.a = 1;
        }
        FuzzyBackImg.gameObject.SetActive(true);
        ifFuzzyShow = ifShow;
        FuzzyBackImg.color = FuzzyColor;
    }

    //播放背景音乐
    public void PlayBackMusic(){
        // MusicPict[0] is the sprite shown while music is on, and [1] while it is off.
        if(role.playerSave.ifPlayMusic){
			BackMusic.Play ();
			Music_Btn.sprite = MusicPict [0]; 
		}
	}

    //调整背景音乐的开关
	public void BackMusicWork(){
		if(role.playerSave.ifPlayMusic){
			role.playerSave.ifPlayMusic = false;
			BackMusic.Stop ();
			Music_Btn.sprite = MusicPict [1]; 
            // The choice is stored as 0 or 1 under the Music key, alongside the saved flag.
            PlayerPrefs.SetInt("Music", 0);
		}
		else{
			role.playerSave.ifPlayMusic = true;
			BackMusic.Play ();
			Music_Btn.sprite = MusicPict [0];
             PlayerPrefs.SetInt("Music", 1);           
		}
	}
}
