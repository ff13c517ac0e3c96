using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Player : MonoBehaviour {

    /// <summary>
    /// Material whose texture offset LoadRole shifts, so one of four regions of its texture shows
    /// for RoleSelect values 0 to 3.
    /// </summary>
    public Material RoleMat;
    public PlayerSave playerSave;
    public GameUI gameUI;

    public Slider HP_Slider;
    /// <summary>
    /// Gates RoleAction in Update and shooting in Fire. PathCamArrive sets it and GetHurt clears it
    /// on death.
    /// </summary>
    public bool ifPlay = false;
    /// <summary>
    /// PathCamArrive sets it true and ExGunInGame sets it false, so a gun swap stops Fire from
    /// shooting.
    /// </summary>
    public bool ifAllowFire=false;
    /// <summary>
    /// Movement input applied through Translate in RoleAction. The sign of Vertical also decides
    /// whether the wall-step push in RoleAction happens.
    /// </summary>
    public float Vertical;
    public float Horizontal;
    /// <summary>
    /// While aiming, the body yaw is oldRotY + RotY * 60, and the gun pitch is RotX * -15 clamped
    /// to ±15 degrees.
    /// </summary>
    public float RotY;
    public float RotX;
    public float oldRotY;
    private float gunRotX;
    private float v_move;
    private float h_move;
    /// <summary>
    /// Distance moved per frame, because RoleAction's Translate does not scale by frame time.
    /// </summary>
    public float WalkSpeed;
    /// <summary>
    /// LoadRole sets it to 100 and each GetHurt call removes one point.
    /// </summary>
    public int HP;
    public GameObject HP_Area;
    public ParticleSystem addEffect;

    public GameObject[] Gun;
    /// <summary>
    /// Wait between passes of the Fire loop, so smaller means faster fire. For example, 0.0805 s
    /// gives about 12 shots a second.
    /// </summary>
    private float BulletDelayTime;
    /// <summary>
    /// Rounds left in the magazine. BulletCount is the full magazine that loading and reloading
    /// restore.
    /// </summary>
    public int currBullet;
    public int BulletCount;
    /// <summary>
    /// HP taken from a Monster per hit in FireHit. It is set by the gun loaders from gun index and
    /// level.
    /// </summary>
    private int Damage;
    public Text BulletText;
    public AudioSource GunAudio;
    public AudioSource NoBulletAudio;
    public AudioSource AddBulletAudio;


    /// <summary>
    /// True while a gun the save does not own is in use through LoadPropGun. An empty magazine then
    /// switches back to BeforeUseGun, and AddBullet refuses to reload.
    /// </summary>
    public bool ifUseLockedGun=false;
    /// <summary>
    /// Owned gun to fall back to when the borrowed gun runs dry.
    /// </summary>
    public int BeforeUseGun;

    public Transform gunPoint;
    private RaycastHit fireHit;
    private RaycastHit heightHit;
    private Vector3 heightCheckPos;
    private Vector3 gunPointDir;
    /// <summary>
    /// Ring of tracer lines. FireHit writes the slot at fireLineIndex and advances, and Fire
    /// collapses every line to zero length when not shooting.
    /// </summary>
    public LineRenderer[] fireLine;
    public ParticleSystem FireEffect;
    public Transform HitEffObj;
    /// <summary>
    /// Five particle systems indexed by the same fireLineIndex as fireLine, so fireLine must not
    /// have more than five entries.
    /// </summary>
    private ParticleSystem[] HitEffect;
    private int fireLineIndex = 0;
    private Monster hitMonster;
    /// <summary>
    /// Height of the surface ahead above the player's feet, which picks the size of the step push.
    /// </summary>
    private float heightDiff;
    /// <summary>
    /// Time of the last step check, so the downward raycast in RoleAction runs at most once a
    /// second.
    /// </summary>
    private float jumpTime;
    /// <summary>
    /// Largest random amount added to each axis of a shot's direction.
    /// </summary>
    private float gunOffset;
    public Button JumpBtn;
    /// <summary>
    /// Set by Jump and cleared by RoleAction after 1.2 s. While set, it keeps the walk animation
    /// from replacing the jump animation.
    /// </summary>
    private bool ifJumping;

    public Transform DieAudios;
    public AudioSource[] monDieAudio;
    public int KilledMonstrCount;
    public int AddHPTimes;
    public int HelpTimes;

    private Rigidbody rigibody;
    public bool ifWalk = false;
    public bool ifAttack = false;
    /// <summary>
    /// RoleAction chooses animations and moves only while this is true. GetHurt clears it on death.
    /// </summary>
    public bool RoleState;
    /// <summary>
    /// ifStay and stayTime drive the idle cycle. stayAniNum picks the next idle animation: 0 is
    /// look, 1 is turn_1, 2 is turn_2.
    /// </summary>
    private bool ifStay;
    /// <summary>
    /// True during a reload started by AddBullet. addingTime is when it began.
    /// </summary>
    private bool ifAdding;
    private float stayTime;
    private float addingTime;
    private float handJumpTime;
    private int stayAniNum = 0;
    public Animation role_ani;
    public Button[] HelpBtns;
    public Text[] helpBtnText;
    /// <summary>
    /// Tap aiming: while ifPointDown is set, Fire shoots toward the scene point under the screen
    /// position PointDownPos.
    /// </summary>
    public bool ifPointDown;
    public Vector3 PointDownPos;
    private Ray CheckPointRay;
    private RaycastHit PointHit;
    /// <summary>
    /// Camera follower that Fire disables once a tap-aimed shot turns the body.
    /// </summary>
    public SmoothFollow CamFollow;

    private int propCountAfterUse;

    //连击连暴
    private int HitTargetTimes;
    /// <summary>
    /// Raycasts that hit anything since aiming last stopped. Together with HitTargetTimes it gives
    /// the hit ratio that triggers the Super and Crazy bonuses.
    /// </summary>
    private int FireCount;
    /// <summary>
    /// Counts of Super and Crazy bonuses triggered in FireHit.
    /// </summary>
    public int SuperTimes;
    public int CrazyTimes;
    public ParticleSystem SuperEffect;
    public ParticleSystem CrazyEffect;
    private int ranCoin;

    public Teach teach;
    private float TestTime;
    /// <summary>
    /// FrameRate holds the frame count of the last full second, and TempRate counts the frames of
    /// the current one.
    /// </summary>
    private int FrameRate;
    private int TempRate;
    /// <summary>
    /// Extra walk distance per frame on slow devices, worked out in RoleAction.
    /// </summary>
    private float SpeedUp;

    public Transform Arrow;

    void Start()
    {
        // Components cached once, since RoleAction and Jump use them every frame or on every
        // press.
        rigibody = GetComponent<Rigidbody>();
        role_ani = GetComponent<Animation>();

        // Start of the first one-second frame-count window.
        TestTime = Time.time;
    }
    
    void Update()
    {
        if (ifPlay)
        {
            RoleAction();
        }

        //判断帧数略微增加速度
        if (Time.time - TestTime >= 1)
        {
            // The window closes once a second of game time has passed. For example, about 45
            // Updates in that second leave roughly 45 in FrameRate for the walk bonus.
            TestTime = Time.time;
            FrameRate = TempRate;
            TempRate = 0;
        }
        else
        {
            TempRate++;
        }
    }
    //主角动画
    private void RoleAction()
    {
        if (RoleState)
        {
            // Priority order: walking, including walking while aiming or reloading, then standing
            // aim, then tap aim, then the idle cycle, then entering idle.
            if(ifWalk)
            {
                if (ifAttack&&ifAllowFire)
                {
                    if (!role_ani.IsPlaying("attack"))
                    {
                        role_ani.Play("attack");
                        // Attack playback speed is 1.5 plus the gameUI.disRate_L value, set only
                        // when the clip starts.
                        role_ani["attack"].speed = 1.5f + gameUI.disRate_L;
                    }
                    transform.rotation = Quaternion.Euler(0, oldRotY + RotY * 60, 0);

                    // For example, RotX = 0.5 gives -7.5 degrees, while RotX = -2 gives 30, which
                    // is clamped to 15.
                    gunRotX = RotX * -15;
                    if(gunRotX > 15)
                    {
                        gunRotX = 15;
                    }
                    else if (gunRotX < -15)
                    {
                        gunRotX = -15;
                    }
                    // Only the pitch is replaced. The gun point keeps its current yaw and roll.
                    gunPoint.rotation = Quaternion.Euler(gunRotX, gunPoint.rotation.eulerAngles.y, gunPoint.rotation.eulerAngles.z);
                }
                else if (ifAdding)
                {
                    if (!role_ani.IsPlaying("attack"))
                    {
                        role_ani.Play("attack");
                        role_ani["attack"].speed = 1.5f + gameUI.disRate_L;
                    }
                }
                else
                {
                    // While a jump is in progress the walk clip is not restarted, so the jump
                    // animation plays out.
                    if (!ifJumping && !role_ani.IsPlaying("walk"))
                    {
                        role_ani.Play("walk");
                        role_ani["walk"].speed = 1.5f + gameUI.disRate_L;
                    }
                }
                // On devices below 30 fps the walk step grows slightly, because Translate moves a
                // fixed amount per frame rather than per second. The bonus uses FrameRate, the
                // count of the last full second. For example, FrameRate = 10 gives
                // (30 - 10) * 0.001 = 0.02 extra per frame.
                if(FrameRate < 30)
                {
                    SpeedUp = (30 - FrameRate) * 0.001f;
                }
                else
                {
                    SpeedUp = 0;
                }
                transform.Translate(Horizontal * (WalkSpeed + SpeedUp), 0, Vertical * (WalkSpeed + SpeedUp));
                ifStay = false;
                //跳跃检测
                if(Time.time - jumpTime > 1)
                {
                    // The ray starts at height 5 above the gun point's horizontal position and
                    // points straight down, to find the surface just ahead.
                    jumpTime = Time.time;
                    heightCheckPos = gunPoint.position;
                    heightCheckPos.y = 5;
                    if (Physics.Raycast(heightCheckPos, Vector3.down, out heightHit))
                    {
                        // Hits on layer 9, which FireHit treats as monster parts, never cause a
                        // step push.
                        if (heightHit.transform.gameObject.layer != 9)
                        {
                            // Steps are sorted by height. For example, a surface 0.5 above the
                            // feet gives 210 upward force. A surface 1.2 or more above gets no
                            // push and blocks the player.
                            if (heightHit.point.y > transform.position.y)
                            {
                                heightDiff = heightHit.point.y - transform.position.y;
                                if (heightDiff < 0.3)
                                {
                                    if (heightHit.transform.gameObject.layer == 10) //wall
                                    {
                                        // A low wall edge is climbed only when moving forward,
                                        // with a forward push added to carry the body over it.
                                        if (Vertical > 0)
                                        {
                                            rigibody.AddForce(0, 150, 0);
                                            rigibody.AddForce(transform.forward * 150);
                                        }
                                        
                                    }
                                    else
                                    {
                                        rigibody.AddForce(0, 100, 0);
                                    }
                                }
                                else if (heightDiff < 0.6)
                                {
                                    rigibody.AddForce(0, 210, 0);
                                }
                                else if (heightDiff < 0.9)
                                {
                                    rigibody.AddForce(0, 260, 0);
                                }
                                else if (heightDiff < 1.2)
                                {
                                    rigibody.AddForce(0, 300, 0);
                                }
                            }
                            else if(heightHit.transform.gameObject.layer == 10) //wall
                            {
                                if (Vertical < 0)
                                {
                                    rigibody.AddForce(0, 150, 0);
                                    rigibody.AddForce(transform.forward * -150);
                                }
                            }
                        }
                    }
                }
            }
            else if (ifAttack && ifAllowFire)
            {
                // Standing still while aiming: the body turns and the gun pitches as in walking
                // aim, with no movement.
                if (!role_ani.IsPlaying("stayAttack"))
                {
                    role_ani.Play("stayAttack");
                }
                transform.rotation = Quaternion.Euler(0, oldRotY + RotY * 60, 0);

                // Vertical aim is taken from RotX as while aiming on the move.
                gunRotX = RotX * -15;
                if (gunRotX > 15)
                {
                    gunRotX = 15;
                }
                else if (gunRotX < -15)
                {
                    gunRotX = -15;
                }
                gunPoint.rotation = Quaternion.Euler(gunRotX, gunPoint.rotation.eulerAngles.y, gunPoint.rotation.eulerAngles.z);
                ifStay = false;
            }
            else if (ifPointDown)
            {
                // Tap aim only plays the pose here. Fire does the turning, with LookAt toward the
                // tapped point.
                if (!role_ani.IsPlaying("stayAttack"))
                {
                    role_ani.Play("stayAttack");
                }
                ifStay = false;
            }
            else if (ifStay)
            {
                // Every 5 s of idling the next clip in the look, turn_1, turn_2 cycle plays, and
                // turn_2 adds a small hop.
                if (Time.time - stayTime > 5)
                {
                    if (stayAniNum == 0)
                    {
                        role_ani.Play("look");
                        stayAniNum = 1;
                    }
                    else if (stayAniNum == 1)
                    {
                        role_ani.Play("turn_1");
                        stayAniNum = 2;
                    }
                    else
                    {
                        role_ani.Play("turn_2");
                        rigibody.AddForce(0, 100, 0);
                        stayAniNum = 0;
                    }
                    stayTime = Time.time;
                }
            }
            else
            {
                // First idle frame after any other state: plays stay and starts the 5 s timer for
                // the idle cycle.
                role_ani.Play("stay");
                stayTime = Time.time;
                ifStay = true;
            }
        }
        // A reload finishes 3.5 s after AddBullet and refills the magazine to BulletCount. This
        // runs whatever RoleState is, as long as ifPlay lets RoleAction run.
        if (ifAdding && Time.time - addingTime > 3.5)
        {
            ifAdding = false;
            currBullet = BulletCount;
            BulletText.text = currBullet.ToString();
        }
        // Re-enables the jump button 1.2 s after a jump. Because RoleAction runs only while ifPlay
        // is set, the button stays disabled if play stops first.
        if (ifJumping && Time.time - handJumpTime > 1.2)
        {
            ifJumping = false;
            JumpBtn.interactable = true;
        }
    }
    //跳跃动作
    public void Jump()
    {
        // The jump force is applied as soon as the button is pressed. The button itself is the
        // only cooldown.
        rigibody.AddForce(0, 270, 0);
        JumpBtn.interactable = false;
        handJumpTime = Time.time;
        ifJumping = true;

        gameUI.btn_audio.Play();
        // While aiming, the jump clip is skipped so the attack animation is not cut off.
        if (!ifAttack)
        {
            role_ani.Play("jump");
        }
    }
    //换弹（加子弹）
    public void AddBullet()
    {
        // A borrowed gun cannot be reloaded. It only plays the empty sound and keeps its remaining
        // rounds.
        if (ifUseLockedGun)
        {
            NoBulletAudio.Play();
            return;
        }
        // Starts a 3.5 s reload. The magazine empties now, and Fire skips shooting while ifAdding
        // is set. The on-screen count is not refreshed until RoleAction refills it.
        ifAdding = true;
        addingTime = Time.time;
        AddBulletAudio.Play();
        currBullet = 0;
    }
    //射击控制
    public IEnumerator Fire()
    {
        // Runs for as long as the coroutine lives. Each pass reads BulletDelayTime at its end, so
        // a gun change alters the fire rate from the next wait on.
        while (true)
        {
            // Nothing is fired during a reload, while paused or dead, or during a gun swap.
            if (ifPlay&&!ifAdding&&ifAllowFire)
            {
                if (ifAttack)   //站在攻击
                {
                    if (currBullet > 0)
                    {
                        currBullet--;
                        BulletText.text = currBullet.ToString();
                        // Spread: each axis of the forward vector gets a random shift within
                        // ±gunOffset. For example, 0.04 tilts a unit vector by up to about 2
                        // degrees per axis.
                        gunPointDir = gunPoint.forward;
                        gunPointDir.x += Random.Range(-gunOffset, gunOffset);
                        gunPointDir.y += Random.Range(-gunOffset, gunOffset);
                        gunPointDir.z += Random.Range(-gunOffset, gunOffset);
                        FireHit();
                        if (!GunAudio.isPlaying)
                        {
                            GunAudio.Play();
                        }
                    }
                    else
                    {
                        if(ifUseLockedGun)
                        {
                            // A borrowed gun that runs dry switches back to BeforeUseGun with a
                            // full magazine. It also clears ifAllowFire, so this loop idles until
                            // the flag is set again.
                            ExGunInGame(true, BeforeUseGun);
                        }
                        else
                        {
                            if (!NoBulletAudio.isPlaying)
                            {
                                NoBulletAudio.Play();
                            }
                            if (ifUseLockedGun)
                            {
                                LoadGun(BeforeUseGun);
                                ifUseLockedGun = false;
                            }
                        }
                        
                        // The looping gun sound stops as soon as the magazine is empty.
                        if (GunAudio.isPlaying)
                        {
                            GunAudio.Stop();
                        }
                    }
                }
                else if(!ifWalk&&ifPointDown)  //站在指向
                {
                    if (currBullet > 0)
                    {
                        currBullet--;
                        BulletText.text = currBullet.ToString();
                        // A bullet is spent even when the ray from the tap hits nothing. In that
                        // case no shot is cast and the body does not turn.
                        CheckPointRay = Camera.main.ScreenPointToRay(PointDownPos);
                        if (Physics.Raycast(CheckPointRay, out PointHit))
                        {
                            FireEffect.Play();
                            // This direction is not normalized, so the same gunOffset spreads less
                            // at range. For example, at 10 units away, 0.04 tilts the shot by
                            // about 0.23 degrees instead of about 2.3.
                            gunPointDir = PointHit.point - gunPoint.position;
                            gunPointDir.x += Random.Range(-gunOffset, gunOffset);
                            gunPointDir.y += Random.Range(-gunOffset, gunOffset);
                            gunPointDir.z += Random.Range(-gunOffset, gunOffset);
                            FireHit();
                            transform.LookAt(PointHit.point);
                            CamFollow.enabled = false;
                        }
                        if (!GunAudio.isPlaying)
                        {
                            GunAudio.Play();
                        }
                    }
                    else
                    {
                        if (ifUseLockedGun)
                        {
                            ExGunInGame(true, BeforeUseGun);
                        }
                        else
                        {
                            if (!NoBulletAudio.isPlaying)
                            {
                                NoBulletAudio.Play();
                            }
                            if (ifUseLockedGun)
                            {
                                LoadGun(BeforeUseGun);
                                ifUseLockedGun = false;
                            }
                        }

                        if (GunAudio.isPlaying)
                        {
                            GunAudio.Stop();
                        }
                    }
                    // After a tap-aimed shot, stick aiming turns relative to the direction the
                    // body now faces.
                    oldRotY = transform.rotation.eulerAngles.y;
                }
                else
                {
                    // When aim is released, the streak counters reset and the tracers collapse to
                    // zero-length lines, which hides them.
                    HitTargetTimes = 0;
                    FireCount = 0;
                    fireLineIndex = 0;
                    while (fireLineIndex < fireLine.Length)
                    {
                        fireLine[fireLineIndex].SetPosition(0, Vector3.zero);
                        fireLine[fireLineIndex].SetPosition(1, Vector3.zero);
                        ++fireLineIndex;
                    }
                    if (GunAudio.isPlaying)
                    {
                        GunAudio.Stop();
                    }
                }
            }
            else
            {
                // While firing is blocked, the tracers are hidden but the streak counters are
                // kept.
                fireLineIndex = 0;
                while (fireLineIndex < fireLine.Length)
                {
                    fireLine[fireLineIndex].SetPosition(0, Vector3.zero);
                    fireLine[fireLineIndex].SetPosition(1, Vector3.zero);
                    ++fireLineIndex;
                }
                
                if (GunAudio.isPlaying)
                {
                    GunAudio.Stop();
                }
            }
            yield return new WaitForSeconds(BulletDelayTime);
        }
    }
    //击中怪物
    private void FireHit()
    {
        // The ray has no length limit. FireCount counts every hit, including walls and ground.
        if (Physics.Raycast(gunPoint.position, gunPointDir, out fireHit))
        {
            FireCount++;
            if (fireHit.transform.gameObject.layer == 9)
            {
                // The hit collider must sit two levels below the object that carries Monster.
                hitMonster = fireHit.transform.parent.parent.GetComponent<Monster>();
                hitMonster.ifHited = true;
                // Only a living monster takes damage. A monster already at zero HP is sent to
                // action 4 again and gives no reward.
                if (hitMonster.HP > 0)
                {
                    hitMonster.HP -= Damage;
                    // The hit that takes HP to zero or below is the kill, and gives the reward.
                    if (hitMonster.HP <= 0)
                    {
                        if (hitMonster.ifSuper)
                        {
                            // The 30-point reward is granted only when the pickup pop-up is not
                            // already playing. A super kill during the pop-up gives no points.
                            if (!gameUI.GetPropAni.isPlaying)
                            {
                                playerSave.Score += 30;
                                gameUI.GetPropImg.gameObject.SetActive(true);
                                gameUI.GetPropImg.sprite = gameUI.PropPict[4];
                                gameUI.GetPropCount.text = "30";
                                gameUI.GetPropAni.Play("GetPropAni");
                            }
                            // Two coin effects let two super kills in quick succession each show
                            // one. A third kill while both are playing shows none.
                            if (gameUI.Super_Coin_Eff_1.isPlaying)
                            {
                                if (!gameUI.Super_Coin_Eff_2.isPlaying)
                                {
                                    gameUI.Super_Coin_Eff_2.transform.position = hitMonster.transform.position;
                                    gameUI.Super_Coin_Eff_2.Play();
                                }
                            }
                            else
                            {
                                gameUI.Super_Coin_Eff_1.transform.position = hitMonster.transform.position;
                                gameUI.Super_Coin_Eff_1.Play();
                            }
                            monDieAudio[Random.Range(0,monDieAudio.Length)].Play();
                        }
                        else
                        {
                            // An ordinary kill gives 1 point. The death sound plays only when the
                            // hit point lies within ±6 units of the player on x and z.
                            playerSave.Score++;
                            if (fireHit.point.x - transform.position.x < 6 && fireHit.point.x - transform.position.x > -6 && fireHit.point.z - transform.position.z < 6 && fireHit.point.z - transform.position.z > -6)
                            {
                                monDieAudio[Random.Range(0, monDieAudio.Length)].Play();
                            }
                        }
                        
                        hitMonster.SwitchAction(4);
                    }
                }
                else
                {
                    hitMonster.SwitchAction(4);
                }
                // Counts hits on monsters, living or dead, against FireCount.
                HitTargetTimes++;
                // After more than 60 hits, a monster-hit ratio above 70% gives Crazy with 10 to 15
                // coins, and above 50% gives Super with 5 to 10. For example, FireCount 80 with 57
                // monster hits exceeds 56 and gives Crazy, while 45 hits gives Super. A playing
                // effect blocks a repeat.
                if(FireCount > 60)
                {
                    if (HitTargetTimes > FireCount * 0.7)
                    {
                        if (!CrazyEffect.isPlaying)
                        {
                            CrazyEffect.transform.position = fireHit.point;
                            CrazyEffect.Play();
                            CrazyTimes++;
                            if (!gameUI.GetPropAni.isPlaying)
                            {
                                ranCoin = Random.Range(10, 16);
                                playerSave.Score += ranCoin;
                                gameUI.GetPropImg.gameObject.SetActive(true);
                                gameUI.GetPropImg.sprite = gameUI.PropPict[4];
                                gameUI.GetPropCount.text = ranCoin.ToString();
                                gameUI.GetPropAni.Play("GetPropAni");
                            }
                        }
                    }
                    else if (HitTargetTimes > FireCount * 0.5)
                    {
                        if (!SuperEffect.isPlaying)
                        {
                            SuperEffect.transform.position = fireHit.point;
                            SuperEffect.Play();
                            SuperTimes++;
                            if (!gameUI.GetPropAni.isPlaying)
                            {
                                ranCoin = Random.Range(5, 11);
                                playerSave.Score += ranCoin;
                                gameUI.GetPropImg.gameObject.SetActive(true);
                                gameUI.GetPropImg.sprite = gameUI.PropPict[4];
                                gameUI.GetPropCount.text = ranCoin.ToString();
                                gameUI.GetPropAni.Play("GetPropAni");
                            }
                        }
                    }
                }
            }
            // The index wraps before use, because Fire leaves it at fireLine.Length after hiding
            // the lines.
            if (fireLineIndex >= fireLine.Length)
            {
                fireLineIndex = 0;
            }
            // Every ray that hits draws a tracer and plays a hit effect, whether or not it struck
            // a monster.
            fireLine[fireLineIndex].SetPosition(0, gunPoint.position);
            fireLine[fireLineIndex].SetPosition(1, fireHit.point);
            HitEffect[fireLineIndex].transform.position = fireHit.point;
            HitEffect[fireLineIndex].Play();
            fireLineIndex++;
        }
    }
    public void LoadMonsterDieAudio()
    {
        // One AudioSource per child of DieAudios, in child order. FireHit picks one at random, so
        // DieAudios needs at least one child before any kill.
        monDieAudio = new AudioSource[DieAudios.childCount];
        for (int a = 0; a < monDieAudio.Length; a++)
        {
            monDieAudio[a] = DieAudios.GetChild(a).GetComponent<AudioSource>();
        }
    }
    public void LoadRole()
    {
        // The muzzle particle system on gunPoint, played by tap-aimed shots in Fire.
        FireEffect = gunPoint.GetComponent<ParticleSystem>();
        
        HP = 100;
        // A RoleSelect value outside 0 to 3 leaves the texture offset as it was.
        switch (playerSave.RoleSelect)
        {
            case 0:
                RoleMat.mainTextureOffset = new Vector2(0, 0);
                break;
            case 1:
                RoleMat.mainTextureOffset = new Vector2(0.505f, 0);
                break;
            case 2:
                RoleMat.mainTextureOffset = new Vector2(0f, -0.446f);
                break;
            case 3:
                RoleMat.mainTextureOffset = new Vector2(0.504f, -0.447f);
                break;
        }
    }
    //检测枪的状态
    public void CheckGunSelectState()
    {
        // CheckGunState above zero means the gun is owned at that level, which LoadGun expects to
        // be 1 to 5. Otherwise the selected gun is loaded as borrowed, and AutoSelectGun picks the
        // fallback.
        if(playerSave.CheckGunState(playerSave.GunSelect) > 0)
        {
            ifUseLockedGun = false;
            BeforeUseGun = playerSave.GunSelect;
            LoadGun(playerSave.GunSelect);
        }
        else
        {
            ifUseLockedGun = true;
            BeforeUseGun = AutoSelectGun();
            LoadPropGun(playerSave.GunSelect);
        }
    }
    /// <summary>
    /// 使用自带枪支
    /// </summary>
    /// <param name="gunIndex"></param>
    private void LoadGun(int gunIndex)
    {
        ifUseLockedGun = false;
        // Only Gun[gunIndex] out of the first five stays active, and its AudioSource becomes the
        // firing sound. gunIndex must be 0 to 4, or HitEffect[0] stays null.
        for(int a = 0; a < 5; a++)
        {
            if(a == gunIndex)
            {
                Gun[a].SetActive(true);
                GunAudio = Gun[a].GetComponent<AudioSource>();
            }
            else
            {
                Gun[a].SetActive(false);
            }
        }

        // Five hit-effect slots match the five tracer slots used by FireHit. Slot 0 is the
        // template for the selected gun, and slots 1 to 4 are copies of it; the last gun's
        // copies go first.
        for (int a = 1; HitEffect != null && a < HitEffect.Length; a++)
        {
            Destroy(HitEffect[a].gameObject);
        }
        HitEffect = new ParticleSystem[5];
        // Fire interval and spread depend only on the gun. Damage and magazine size also depend on
        // the owned level. For example, gun 2 at level 3 gives 85 damage and 250 rounds. A level
        // outside 1 to 5 keeps the previous gun's Damage and BulletCount.
        switch (gunIndex)
        {
            case 0:
                BulletDelayTime = 0.0805f;
                gunOffset = 0.04f;
                HitEffect[0] = HitEffObj.GetChild(0).GetComponent<ParticleSystem>();
                switch (playerSave.CheckGunState(gunIndex))
                {
                    case 1:
                        Damage = 40;
                        BulletCount = 180;
                        break;
                    case 2:
                        Damage = 50;
                        BulletCount = 210;
                        break;
                    case 3:
                        Damage = 60;
                        BulletCount = 240;
                        break;
                    case 4:
                        Damage = 70;
                        BulletCount = 270;
                        break;
                    case 5:
                        Damage = 80;
                        BulletCount = 300;
                        break;
                }
                break;
            case 1:
                BulletDelayTime = 0.0884f;
                gunOffset = 0.05f;
                HitEffect[0] = HitEffObj.GetChild(1).GetComponent<ParticleSystem>();
                switch (playerSave.CheckGunState(gunIndex))
                {
                    case 1:
                        Damage = 50;
                        BulletCount = 140;
                        break;
                    case 2:
                        Damage = 65;
                        BulletCount = 160;
                        break;
                    case 3:
                        Damage = 80;
                        BulletCount = 180;
                        break;
                    case 4:
                        Damage = 95;
                        BulletCount = 200;
                        break;
                    case 5:
                        Damage = 110;
                        BulletCount = 220;
                        break;
                }
                break;
            case 2:
                BulletDelayTime = 0.1077f;
                gunOffset = 0.03f;
                HitEffect[0] = HitEffObj.GetChild(2).GetComponent<ParticleSystem>();
                switch (playerSave.CheckGunState(gunIndex))
                {
                    case 1:
                        Damage = 45;
                        BulletCount = 170;
                        break;
                    case 2:
                        Damage = 65;
                        BulletCount = 210;
                        break;
                    case 3:
                        Damage = 85;
                        BulletCount = 250;
                        break;
                    case 4:
                        Damage = 105;
                        BulletCount = 290;
                        break;
                    case 5:
                        Damage = 125;
                        BulletCount = 330;
                        break;
                }
                break;
            case 3:
                BulletDelayTime = 0.11f;
                gunOffset = 0.06f;
                HitEffect[0] = HitEffObj.GetChild(1).GetComponent<ParticleSystem>();
                switch (playerSave.CheckGunState(gunIndex))
                {
                    case 1:
                        Damage = 70;
                        BulletCount = 150;
                        break;
                    case 2:
                        Damage = 105;
                        BulletCount = 180;
                        break;
                    case 3:
                        Damage = 140;
                        BulletCount = 210;
                        break;
                    case 4:
                        Damage = 175;
                        BulletCount = 240;
                        break;
                    case 5:
                        Damage = 210;
                        BulletCount = 270;
                        break;
                }
                break;
            case 4:
                BulletDelayTime = 0.0805f;
                gunOffset = 0.02f;
                HitEffect[0] = HitEffObj.GetChild(3).GetComponent<ParticleSystem>();
                switch (playerSave.CheckGunState(gunIndex))
                {
                    case 1:
                        Damage = 60;
                        BulletCount = 240;
                        break;
                    case 2:
                        Damage = 95;
                        BulletCount = 270;
                        break;
                    case 3:
                        Damage = 130;
                        BulletCount = 300;
                        break;
                    case 4:
                        Damage = 165;
                        BulletCount = 330;
                        break;
                    case 5:
                        Damage = 200;
                        BulletCount = 360;
                        break;
                }
                break;
        }
        // The template is activated before copying, so all four clones start active under
        // HitEffObj. FireHit moves a clone to the hit point before playing it.
        HitEffect[0].gameObject.SetActive(true);
        HitEffect[1] = Instantiate(HitEffect[0]);
        HitEffect[1].transform.parent = HitEffObj;
        HitEffect[2] = Instantiate(HitEffect[0]);
        HitEffect[2].transform.parent = HitEffObj;
        HitEffect[3] = Instantiate(HitEffect[0]);
        HitEffect[3].transform.parent = HitEffObj;
        HitEffect[4] = Instantiate(HitEffect[0]);
        HitEffect[4].transform.parent = HitEffObj;

        // Every load gives a full magazine, including a swap in the middle of play.
        currBullet = BulletCount;
        BulletText.text = currBullet.ToString();
    }
    ///加载道具中的枪
    private void LoadPropGun(int gunIndex)
    {
        // Borrowed guns scale with the chosen level instead of an owned level. For example, gun 0
        // at LevelSelect 10 gives 60 damage and 180 rounds.
        ifUseLockedGun = true;
        for (int a = 0; a < 5; a++)
        {
            if (a == gunIndex)
            {
                Gun[a].SetActive(true);
                GunAudio = Gun[a].GetComponent<AudioSource>();
            }
            else
            {
                Gun[a].SetActive(false);
            }
        }

        // The pool of hit effects is rebuilt just as in LoadGun.
        for (int a = 1; HitEffect != null && a < HitEffect.Length; a++)
        {
            Destroy(HitEffect[a].gameObject);
        }
        HitEffect = new ParticleSystem[5];
        switch (gunIndex)
        {
            case 0:
                BulletDelayTime = 0.0805f;
                gunOffset = 0.04f;
                HitEffect[0] = HitEffObj.GetChild(0).GetComponent<ParticleSystem>();
                Damage = 40 + playerSave.LevelSelect * 2;
                BulletCount = 160 + playerSave.LevelSelect * 2;
                break;
            case 1:
                BulletDelayTime = 0.0884f;
                gunOffset = 0.05f;
                HitEffect[0] = HitEffObj.GetChild(1).GetComponent<ParticleSystem>();
                Damage = 50 + playerSave.LevelSelect * 2;
                BulletCount = 120 + playerSave.LevelSelect * 2;
                break;
            case 2:
                BulletDelayTime = 0.1077f;
                gunOffset = 0.03f;
                HitEffect[0] = HitEffObj.GetChild(2).GetComponent<ParticleSystem>();
                Damage = 45 + playerSave.LevelSelect * 2;
                BulletCount = 150 + playerSave.LevelSelect * 2;
                break;
            case 3:
                BulletDelayTime = 0.11f;
                gunOffset = 0.06f;
                HitEffect[0] = HitEffObj.GetChild(1).GetComponent<ParticleSystem>();
                Damage = 70 + playerSave.LevelSelect * 2;
                BulletCount = 130 + playerSave.LevelSelect * 2;
                break;
            case 4:
                BulletDelayTime = 0.0805f;
                gunOffset = 0.02f;
                HitEffect[0] = HitEffObj.GetChild(3).GetComponent<ParticleSystem>();
                Damage = 60 + playerSave.LevelSelect * 2;
                BulletCount = 200 + playerSave.LevelSelect * 2;
                break;
        }
        HitEffect[0].gameObject.SetActive(true);
        HitEffect[1] = Instantiate(HitEffect[0]);
        HitEffect[1].transform.parent = HitEffObj;
        HitEffect[2] = Instantiate(HitEffect[0]);
        HitEffect[2].transform.parent = HitEffObj;
        HitEffect[3] = Instantiate(HitEffect[0]);
        HitEffect[3].transform.parent = HitEffObj;
        HitEffect[4] = Instantiate(HitEffect[0]);
        HitEffect[4].transform.parent = HitEffObj;

        currBullet = BulletCount;
        BulletText.text = currBullet.ToString();
    }
    private int AutoSelectGun()
    {
        int BackGunIndex = 0;
        int haveGunState = 1;
        // The loop counts down and overwrites, so it ends on the lowest owned index. For example,
        // owning guns 1 and 3 returns 1, and owning none returns 0.
        for(int a = 4; a >= 0; a--)
        {
            if(playerSave.CheckGunState(a) >= haveGunState)
            {
                BackGunIndex = a;
            }
        }
        return BackGunIndex;
    }
    public void LoadPropCount()
    {
        // The four prop counts from the save are shown on the help buttons in order.
        helpBtnText[0].text = playerSave.GetPropCount(0).ToString();
        helpBtnText[1].text = playerSave.GetPropCount(1).ToString();
        helpBtnText[2].text = playerSave.GetPropCount(2).ToString();
        helpBtnText[3].text = playerSave.GetPropCount(3).ToString();
    }
    public void PathCamArrive()
    {
        // Starts play. Calling this again would start a second Fire loop next to the first. Level
        // 0 also opens the tutorial at step 0.
        StartCoroutine(Fire());
        RoleState = true;
        ifPlay = true;
        ifAllowFire = true;

        if(playerSave.LevelSelect == 0)
        {
            teach.gameObject.SetActive(true);
            teach.TeachStep = 0;
            teach.ifTeach = true;
        }
    }
    public void GetHurt()
    {
        // One point per call. At zero the player dies: HP is clamped to 0, RoleAction and firing
        // stop, die plays and the HP display hides. The slider is updated only while alive.
        HP--;
        if (HP <= 0)
        {
            RoleState = false;
            HP = 0;
            role_ani.Play("die");
            ifPlay = false;
            HP_Area.SetActive(false);
        }
        else
        {
            HP_Slider.value = HP;
        }
        // Clearing ifStay lets the idle state restart from stay once nothing else is active.
        ifStay = false;
    }
    //如果中间换枪的话
    public void ExGunInGame(bool ifSelfGun,int gunNum)
    {
        // ifSelfGun picks the owned-gun stats or the level-scaled borrowed stats. Both loaders
        // refill the magazine.
        if (ifSelfGun)
        {
            LoadGun(gunNum);
        }
        else
        {
            LoadPropGun(gunNum);
        }

        // Firing is blocked while the swap animation shows GunPict[gunNum].
        ifAllowFire = false;
        gameUI.ExGunAni.gameObject.SetActive(true);
        gameUI.ExGunImg.sprite = gameUI.GunPict[gunNum];
        gameUI.ExGunAni.Play("ExGunAni");
        role_ani.Play("look");
    }
}
