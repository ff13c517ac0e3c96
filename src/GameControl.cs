/*
 * Runs one level of a monster-fighting game. Start loads the save, the map, the props and the
 * monsters, then starts four looping coroutines that run alongside Update. Update drives each
 * active monster every frame and also handles rocket aiming and Justin placement. CheckMonDisObs
 * runs every 0.3 s and handles monster distance to the player, obstacle rays, win and loss, and
 * the arrow. ReliveMonster spawns every second, while JustinFire and AirplaneFire shoot on short
 * fixed intervals. The shared ifPlay flag, mirrored into gameUI.ifPlay and Role.ifPlay, pauses
 * most of this; the prop handlers clear it while rockets are aimed or a Justin is placed, and
 * restore it afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameControl : MonoBehaviour 
{
	/// <summary>
	/// Replaced in Start by a new PlayerSave filled through GetPlayerData, so any value set in the
	/// Inspector is not used.
	/// </summary>
	public PlayerSave playSave;
	public Player Role;
	public GameUI gameUI;
	public SaveReadFile readMap;
	public GameData gameDate;
	public BezierPath pathCam;

	/// <summary>
	/// Role's position in the x-z plane, with z stored in y, refreshed on each CheckMonDisObs pass.
	/// </summary>
	private Vector2 rolePos2D;
	/// <summary>
	/// Ray origins and directions for each monster's left, right and front obstacle checks; dir_F
	/// points straight down and is never changed.
	/// </summary>
	private Vector3 rayStart_F, rayStart_L, rayStart_R;
	private Vector3 dir_L, dir_R;
	private Vector3 dir_F = Vector3.down;
	private RaycastHit hit;
	/// <summary>
	/// Scratch position used to snap a monster onto the ground height found by the downward ray.
	/// </summary>
	private Vector3 tempPosHeight;
	private float obsHighDis;
	/// <summary>
	/// True while monsters remain to be spawned; ReliveMonster clears it when AllMonsterCount
	/// reaches 0, and only after that does CheckMonDisObs count survivors.
	/// </summary>
	private bool ifAliveMonster;

	/// <summary>
	/// Tick counter of ReliveMonster's spawn cycle, which chooses which AliveSpeed is added each
	/// second.
	/// </summary>
	private int MonProcess;
	/// <summary>
	/// Count of alive monsters, recounted on each CheckMonDisObs pass once spawning has ended.
	/// </summary>
	private int monAliveCount;

	public Slider Time_Slider;
	public Text ScoreText;

	public bool ifPlay;
	private bool ifMouseDown;

	public Transform MonsterAudiosObj;//怪物音效都挂在这个空物体下面
	private AudioSource[] attackAudios;//获得其他挂在这个物体下方的所有怪物音效

	private int propCountAfterUse;//使用道具后剩下的对应道具的数量

	public Transform RocketsObj;
	/// <summary>
	/// Rocket components taken from RocketsObj's children: 8 when playSave.CheckRocketState() is
	/// true, else 5; indices 5 to 7 get doubled damage in LoadRocket.
	/// </summary>
	private Rocket[] Rockets;

	public Transform RocketPanelObj;
	/// <summary>
	/// Images of RocketPanelObj's children, matched to rockets by index; UseRocket writes indices 0
	/// to 7, so the panel needs at least 8 children.
	/// </summary>
	private Image[] RocketAimImg;

	public Sprite[] RocketAimPict;
	public Sprite SuperRocket;
	/// <summary>
	/// addIndex is shared by aiming (the rocket being aimed), launching and the blast damage loop;
	/// UseRocket's cancel test on addIndex == 0 relies on it holding the aiming index while
	/// ifSetRocketAim is set.
	/// </summary>
	private int addIndex, rocketIndex, flyIndex, flyingCount;
	/// <summary>
	/// ifAdded marks that the current press has placed an aim point, so releasing the pointer moves
	/// on to the next rocket.
	/// </summary>
	private bool ifUnlockRocket, ifAdded;
	//ifSetRocketAim:在使用道具时先设置瞄准目标时为真，全部设置完了之后就设为假
	//ifLaunch:在addIndex等于0时设为真，在最后一个导弹发射后设为假
	//ifRocketing:在addIndex等于0时设为真，在最后一个导弹消失或爆炸后设为假
	public bool  ifSetRocketAim, ifLaunch, ifRocketing;
	/// <summary>
	/// Time aiming began, used for the 15 s aim limit; during launching it is reset at each launch,
	/// so rockets after the first leave at least 0.3 s apart.
	/// </summary>
	private float setAimTime;

	private Vector3 LaunchPos;

	public Justin[] Justins;
	private int Jindex, addJustinIndex, JfireIndex, J_monIndex;//Jindex,JfireIndex:控制循环;addJustinIndex:现在添加的机枪的序列;J_monIndex:寻找受击对象的怪物序列
	/// <summary>
	/// True while the player is placing a Justin; play stays paused until placement ends or is
	/// cancelled.
	/// </summary>
	public  bool ifSetJustin;
	private float attackDis;//枪和怪物的位置差
	/// <summary>
	/// ifJustinFire keeps JustinFire working and is set again on any tick where an enabled Justin
	/// still has bullets; ifJFire records whether the current Justin hit a monster on this tick.
	/// </summary>
	private bool ifJustinFire, ifJFire;
	private Vector3 checkMonDir;//检测受击的方向向量
	private RaycastHit checkMonHit;
	private Monster J_hitMon;//被击中的怪物
	/// <summary>
	/// Yaw or pitch in degrees used to turn a Justin toward its target.
	/// </summary>
	private float relativeAngle;

	public Animation JustinFullAni;

	public Plane Airplane;

	/// <summary>
	/// ifFindAim records whether ChangeAirAttackAim found a target; ifAirFire records whether
	/// AirHit hit a monster on this tick.
	/// </summary>
	private bool ifFindAim, ifAirFire;
	private float airAttackDis;
	private Vector3 airCheckMonDir;
	private RaycastHit airCheckMonHit;
	private Monster A_hitMon;
	/// <summary>
	/// noAttTimes counts AirHit rays in a row that struck something other than layer 9; a hit
	/// resets it, and once it passes 100 the plane picks a new target.
	/// </summary>
	private int A_monIndex, noAttTimes;
	/// <summary>
	/// Alternates each shot between GunPoint_1 (true) and GunPoint_2 (false).
	/// </summary>
	private bool ifLeftOrRight;
	private Vector3 AirCheckObsDir;

	private Ray CheckPointRay;
	private RaycastHit PointHit;

	/// <summary>
	/// Scratch value reused for per-axis distances in RocketWork and for the progress ratio in
	/// GameOver.
	/// </summary>
	private float pointDis;

	/// <summary>
	/// ifPropShow keeps PropWork running until PropDisTime. ifAllowProp stays false through the
	/// first spawn cycle and is set when ReliveMonster restarts its cycle.
	/// </summary>
	private bool ifPropShow, ifAllowProp;
	public int PropTimes, checkProp;
	private float PropDisTime, propDis;
	/// <summary>
	/// ranProp and propCount hold the last random pick; GetRanAward leaves its results here for the
	/// caller to read.
	/// </summary>
	private int ranProp, propCount;

	public Result GameResult;

	private float dis;
	private int u_index, s_index;
	private int[] LeftMon;//用来存放当前场景内存活的最前面的三个怪物的序列
	private int leftMonIndex;//用来存放遍历 LeftMon 的索引，取值范围为0— 2
	private int NearestIndex;//用来存放离得最近的怪物序列
	/// <summary>
	/// NearestDis also holds the arrow yaw once the nearest monster has been chosen.
	/// </summary>
	private float NearestDis, tempDis;
	private Vector2 RelativePos;

	/// <summary>
	/// Order matters here: playSave must be loaded before the map, rockets, Justins and plane,
	/// which read LevelSelect or the rocket state. GetOriginalMonsters must run before
	/// AllMonsterCount becomes the slider maximum.
	/// </summary>
	private void Start () 
	{
		playSave = new PlayerSave();
		playSave.GetPlayerData();
		readMap.ReadFile(playSave.LevelSelect);

		LoadRocket();
		LoadJustin();
		LoadAirplane();

		gameDate.LoadPropBoxes();
		gameDate.LoadReliveEffect();
		gameDate.GetOriginalMonsters(playSave.LevelSelect);//得到怪物的信息。初始怪物个数、存活速度和头像
		Time_Slider.maxValue = gameDate.AllMonsterCount;
		GetMonsterAttackAudio();

		// These flags are set before the coroutines start because each coroutine runs its first
		// pass at once, inside StartCoroutine.
		ifPlay = true;
		ifAliveMonster = true;
		StartCoroutine(CheckMonDisObs());
		StartCoroutine(ReliveMonster());
		StartCoroutine(JustinFire());
		StartCoroutine(AirplaneFire());

		// Role is handed this same PlayerSave before its loaders run.
		Role.playerSave = playSave;
		Role.LoadRole();
		Role.LoadPropCount();
		Role.CheckGunSelectState();
		Role.LoadMonsterDieAudio();
		pathCam.StartMove();
		gameUI.PlayBackMusic();

		// PlayGame moves StartTime forward by each pause, so GameFinish measures only time spent
		// playing.
		GameResult.StartTime = Time.time;
		// Only the first three slots are written, by CheckMonDisObs once spawning has ended, so
		// allocating the array after the coroutines start is enough.
		LeftMon = new int[5];
	}
	
	/// <summary>
	/// Monster actions and prop pickup run only while ifPlay is true. RocketWork and JustinWork
	/// always run, because aiming and placement happen while play is paused.
	/// </summary>
	private void Update () 
	{
		if (ifPlay)
		{
			u_index = 0;
			while( u_index < gameDate.AllMonsters.Length)
			{
				if (gameDate.AllMonsters[u_index].State)
				{
					gameDate.AllMonsters[u_index].PerformAction();
				}
				u_index++;
			}

			if (ifPropShow)
			{
				PropWork();
			}
		}

		RocketWork();
		JustinWork();
	}

	/// <summary>
	/// Three stages share this method: aiming while ifSetRocketAim is set, staggered launching
	/// while ifLaunch is set, and flight and blast while ifRocketing is set. Rockets move up to 0.1
	/// units per frame toward their AimCursor, so one launched 10 units away lands after about 100
	/// frames.
	/// </summary>
	private void RocketWork()
	{
		
		if (ifSetRocketAim)
		{
			// Aiming lasts at most 15 s from UseRocket; rockets not aimed by then keep ifReady
			// false and are never launched.
			if (Time.time - setAimTime < 15)
			{
				// While the pointer is held, each frame moves the current rocket's cursor and
				// blast to the ray hit, so the player can drag before releasing.
				if (Role.ifPointDown)
				{
					CheckPointRay = Camera.main.ScreenPointToRay(Role.PointDownPos);
					if (Physics.Raycast(CheckPointRay, out PointHit))
					{
						// Only hits on layer 11 are taken as aim points; any other hit leaves the
						// rocket unaimed.
						if (PointHit.transform.gameObject.layer == 11)
						{
							Rockets[addIndex].AimCursor.gameObject.SetActive(true);
							Rockets[addIndex].AimCursor.position = PointHit.point;
							Rockets[addIndex].AimCursor.Translate(0, 0, 0.1f);                                //纠正瞄准箭头的位置
							Rockets[addIndex].BombEffect.transform.position = PointHit.point;

							// ifReady set with ifLaunching cleared marks the rocket for the launch
							// stage.
							Rockets[addIndex].ifReady = true;
							Rockets[addIndex].ifLaunching = false;
							if (addIndex < 5)
							{
								RocketAimImg[addIndex].sprite = RocketAimPict[1];                               //超级导弹之前都用白色箭头
							}
							else
							{
								RocketAimImg[addIndex].sprite = RocketAimPict[4];
							}
							gameUI.lock_audio.Play();
							ifAdded = true;
						}
					}
				}
				else if (ifAdded)
				{
					// The pointer was released after an aim point was placed. Move to the next
					// rocket; once every rocket has a point, end aiming, resume play and start
					// launching.
					addIndex++;
					if (addIndex >= Rockets.Length)
					{
						ifSetRocketAim = false;
						ifLaunch = true;
						ifPlay = true;
						gameUI.ifPlay = true;
						Role.ifPlay = true;

						RocketPanelObj.gameObject.SetActive(false);
					}
					ifAdded = false;
				}
			}
			else
			{
				// On timeout, launch whatever has been aimed and resume play.
				ifSetRocketAim = false;
				ifLaunch = true;
				ifPlay = true;
				gameUI.ifPlay = true;
				Role.ifPlay = true;

				RocketPanelObj.gameObject.SetActive(false);
			}
		}
		else if (ifLaunch && Time.time - setAimTime > 0.3)//隔一下在发射吧，顺便显示导弹屏幕
		{
			// Launches at most one rocket per call: the first that is ready and not yet launched.
			// It starts at the camera, offset by up to 0.5 units on each axis, and faces its
			// cursor. For a rocket that is not last, setAimTime is reset and the loop breaks, so
			// the next one waits another 0.3 s; launching the last index clears ifLaunch.
			for (addIndex = 0; addIndex < Rockets.Length; addIndex++)
			{
				if (Rockets[addIndex].ifReady && !Rockets[addIndex].ifLaunching)
				{
					Rockets[addIndex].ifLaunching = true;
					LaunchPos = Camera.main.transform.position;                             //设置导弹生成位置且加上一些偏移
					LaunchPos.x += Random.Range(-0.5f, 0.5f);
					LaunchPos.y += Random.Range(-0.5f, 0.5f);
					LaunchPos.z += Random.Range(-0.5f, 0.5f);

					Rockets[addIndex].Rock.gameObject.SetActive(true);
					Rockets[addIndex].Rock.position = LaunchPos;
					Rockets[addIndex].Rock.LookAt(Rockets[addIndex].AimCursor.position);
					Rockets[addIndex].RocketAudio.Play();
					ifRocketing = true;

					if (addIndex == Rockets.Length - 1)
					{
						ifLaunch = false;
					}
					else 
					{
						setAimTime = Time.time;                         //用来隔一段时间发射下一颗导弹
						break;
					}
				}
			}
		}

		//运动导弹，只处理正在发射中的导弹
		if (ifRocketing)
		{
			// Counts rockets still in flight; when none remain, ifRocketing ends.
			flyingCount = 0;
			for (flyIndex = 0; flyIndex < Rockets.Length; flyIndex++)
			{
				if (Rockets[flyIndex].ifLaunching)
				{
					flyingCount++;
					// Arrival is tested per axis: the rocket must be within 0.08 of its cursor on
					// x, y and z, otherwise it keeps moving.
					pointDis = Rockets[flyIndex].Rock.position.x - Rockets[flyIndex].AimCursor.position.x;
					if (pointDis > -0.08 && pointDis < 0.08)
					{
						pointDis = Rockets[flyIndex].Rock.position.y - Rockets[flyIndex].AimCursor.position.y;
						if (pointDis > -0.08 && pointDis < 0.08)
						{
							pointDis = Rockets[flyIndex].Rock.position.z - Rockets[flyIndex].AimCursor.position.z;
							if (pointDis > -0.08 && pointDis < 0.08)
							{
								// Landing clears ifReady and ifLaunching, so this rocket is
								// neither moved nor launched again, and plays the blast at the
								// cursor.
								Rockets[flyIndex].ifReady = false;
								Rockets[flyIndex].ifLaunching = false;
								Rockets[flyIndex].ifBomb = true;
								Rockets[flyIndex].BombEffect.Play();
								Rockets[flyIndex].BombAudio.Play();

								Rockets[flyIndex].Rock.gameObject.SetActive(false);
								Rockets[flyIndex].AimCursor.gameObject.SetActive(false);
								// The blast hits every active monster within 1.5 units of the
								// cursor on each axis, a cube 3 units wide, and skips monsters in
								// action 3. Example: a rocket with damage 175 deals 175 to a
								// normal monster and 350 to a super one; a rocket from index 5
								// with 350 deals 700 to a super one.
								for (addIndex = 0; addIndex < gameDate.AllMonsters.Length; addIndex++)
								{
									if (gameDate.AllMonsters[addIndex].State && gameDate.AllMonsters[addIndex].actionNum != 3)
									{
										pointDis = Rockets[flyIndex].AimCursor.position.x - gameDate.AllMonsters[addIndex].gb.transform.position.x;
										if (pointDis > -1.5 && pointDis < 1.5)
										{
											pointDis = Rockets[flyIndex].AimCursor.position.y - gameDate.AllMonsters[addIndex].gb.transform.position.y;
											if (pointDis > -1.5 && pointDis < 1.5)
											{
												pointDis = Rockets[flyIndex].AimCursor.position.z - gameDate.AllMonsters[addIndex].gb.transform.position.z;
												if (pointDis > -1.5 && pointDis < 1.5)
												{
													if (gameDate.AllMonsters[addIndex].ifSuper)
													{
														gameDate.AllMonsters[addIndex].HP -= Rockets[flyIndex].Damage * 2;
													}
													else
													{
														gameDate.AllMonsters[addIndex].HP -= Rockets[flyIndex].Damage;
													}
													// Killing a super monster sends it to action 4 and
													// gives 30 points. Killing a normal one gives 1
													// point and moves it to action 3 only if its action
													// is below 3.
													if (gameDate.AllMonsters[addIndex].HP <= 0)
													{
														if (gameDate.AllMonsters[addIndex].ifSuper)
														{
															gameDate.AllMonsters[addIndex].SwitchAction(4);
															playSave.Score += 30;
															// The coin effect uses whichever of the two effects
															// is idle; if both are playing, none is shown for
															// this kill.
															if (gameUI.Super_Coin_Eff_1.isPlaying)
															{
																if (!gameUI.Super_Coin_Eff_2.isPlaying)
																{
																	gameUI.Super_Coin_Eff_2.transform.position = gameDate.AllMonsters[addIndex].transform.position;
																	gameUI.Super_Coin_Eff_2.Play();
																}
															}
															else
															{
																gameUI.Super_Coin_Eff_1.transform.position = gameDate.AllMonsters[addIndex].transform.position;
																gameUI.Super_Coin_Eff_1.Play();
															}
															Role.monDieAudio[Random.Range(0, Role.monDieAudio.Length)].Play();
														}
														else 
														{
															if (gameDate.AllMonsters[addIndex].actionNum < 3)//等于3时为爆头死亡，应该避免被其他的飞弹打
															{
																gameDate.AllMonsters[addIndex].SwitchAction(3);
															}

															playSave.Score += 1;
															Role.monDieAudio[Random.Range(0, Role.monDieAudio.Length)].Play();
														}
													}
													else
													{
														// Monsters that survive the blast are also put into
														// action 3 if their action is below 3.
														if (gameDate.AllMonsters[addIndex].actionNum < 3)//等于3时为爆头死亡，应该避免被其他的飞弹打
														{
															gameDate.AllMonsters[addIndex].SwitchAction(3);
														}
													}
												}
											}
										}
									}
								}//for_addIndex
							}
							else 
							{
								Rockets[flyIndex].Rock.position = Vector3.MoveTowards(Rockets[flyIndex].Rock.position, Rockets[flyIndex].AimCursor.position, 0.1f);
							}
						}
						else
						{
							Rockets[flyIndex].Rock.position = Vector3.MoveTowards(Rockets[flyIndex].Rock.position, Rockets[flyIndex].AimCursor.position, 0.1f);
						}
					}
					else
					{
						Rockets[flyIndex].Rock.position = Vector3.MoveTowards(Rockets[flyIndex].Rock.position, Rockets[flyIndex].AimCursor.position, 0.1f);
					}
				}
			}
			if (flyingCount == 0)
			{
				ifRocketing = false;
			}
		}
		
	}

	/// <summary>
	/// Places the Justin chosen in UseJustin. While the pointer is down, its object follows the
	/// layer-11 point under the pointer. Releasing after the object has been shown enables it, ends
	/// placement, resumes play and restarts JustinFire. Releasing before any valid point was hit
	/// keeps placement open.
	/// </summary>
	private void JustinWork()
	{
		if (ifSetJustin)
		{
			if (Role.ifPointDown)
			{
				if (!Justins[addJustinIndex].ifEnable)
				{
					CheckPointRay = Camera.main.ScreenPointToRay(Role.PointDownPos);
					if (Physics.Raycast(CheckPointRay, out PointHit))
					{
						if (PointHit.transform.gameObject.layer == 11)
						{
							Justins[addJustinIndex].JustinObj.SetActive(true);
							Justins[addJustinIndex].transform.position = PointHit.point;
						}
					}
				}
			}
			else if (Justins[addJustinIndex].JustinObj.activeSelf)
			{
				// ifJustinFire restarts JustinFire's work, which goes idle once no enabled Justin
				// has bullets.
				Justins[addJustinIndex].ifEnable = true;
				ifSetJustin = false;
				ifJustinFire = true;
				ifPlay = true;
				gameUI.ifPlay = true;
				Role.ifPlay = true;

				gameUI.setJustin_audio.Play();
			}
		}
	}

	/// <summary>
	/// Picks up any enabled prop box the player touches: within 0.25 on x and z and within 0.3 on
	/// y. Shown boxes spin 4 degrees per frame. After PropDisTime every prop is removed and
	/// ifPropShow stops further calls.
	/// </summary>
	private void PropWork()
	{
		//显示时间内，没有任何道具被捡到此函数就应该失效
		if ( Time.time < PropDisTime)
		{
			for (checkProp = 0; checkProp < gameDate.PropBoxes.Length; checkProp++ )
			{
				if (gameDate.PropBoxes[checkProp].IfEnable)
				{
					gameDate.PropBoxes[checkProp].transform.Rotate(0, 0, 4);
					propDis = Role.transform.position.x - gameDate.PropBoxes[checkProp].transform.position.x;
					if (propDis > -0.25 && propDis < 0.25)
					{
						propDis = Role.transform.position.z - gameDate.PropBoxes[checkProp].transform.position.z;
						if (propDis > -0.25 && propDis < 0.25)
						{
							propDis = Role.transform.position.y - gameDate.PropBoxes[checkProp].transform.position.y;
							if (propDis > -0.3 && propDis < 0.3)
							{
								// Kind 0 swaps in a random gun, 1 to 4, because the integer
								// Random.Range excludes its maximum.
								if (gameDate.PropBoxes[checkProp].PropKind == 0)
								{
									gameUI.getBullet_audio.Play();
									Role.ExGunInGame(false, Random.Range(1, 5));//当为true时，废除本方法中“金铲铲”的功能
								}
								else if (gameDate.PropBoxes[checkProp].PropKind == 1)
								{
									// Kind 1 heals 30, capped at 100: HP 85 becomes 100.
									Role.HP += 30;
									if (Role.HP > 100)
										Role.HP = 100;

									Role.addEffect.Play();
									gameUI.getHP_audio.Play();
								}
								else
								{
									gameUI.getBox_audio.Play();
									// Any other kind draws 0 to 4: results 0 to 3 give one prop of
									// that kind, and 4 gives a score bonus.
									ranProp = Random.Range(0, 5);
									switch (ranProp)
									{
										case 0:
											{
												propCountAfterUse = playSave.GetProp(0, 1);
												gameUI.GetPropImg.gameObject.SetActive(true);
												gameUI.GetPropImg.sprite = gameUI.PropPict[0];
												gameUI.GetPropCount.text = "x1";
												gameUI.GetPropAni.Play("GetPropAni");
											}
											break;
										case 1:
											{
												propCountAfterUse = playSave.GetProp(1, 1);
												gameUI.GetPropImg.gameObject.SetActive(true);
												gameUI.GetPropImg.sprite = gameUI.PropPict[1];
												gameUI.GetPropCount.text = "x1";
												gameUI.GetPropAni.Play("GetPropAni");
											}
											break;
										case 2:
											{
												propCountAfterUse = playSave.GetProp(2, 1);
												gameUI.GetPropImg.gameObject.SetActive(true);
												gameUI.GetPropImg.sprite = gameUI.PropPict[2];
												gameUI.GetPropCount.text = "x1";
												gameUI.GetPropAni.Play("GetPropAni");
											}
											break;
										case 3:
											{
												propCountAfterUse = playSave.GetProp(3, 1);
												gameUI.GetPropImg.gameObject.SetActive(true);
												gameUI.GetPropImg.sprite = gameUI.PropPict[3];
												gameUI.GetPropCount.text = "x1";
												gameUI.GetPropAni.Play("GetPropAni");
											}
											break;
										case 4:
											{
												// The bonus is a multiple of 10 from 10 to 100; a
												// roll of 7 gives 70 points.
												ranProp = Random.Range(1, 11) * 10;
												playSave.Score += ranProp;
												gameUI.GetPropImg.gameObject.SetActive(true);
												gameUI.GetPropImg.sprite = gameUI.PropPict[4];
												gameUI.GetPropCount.text = ranProp.ToString();
												gameUI.GetPropAni.Play("GetPropAni");
											}
											break;
									}
								}
								// The box is used up; the pickup adds to UsePropTimes, which later
								// raises GameStar in GameFinish.
								gameDate.PropBoxes[checkProp].IfEnable = false;
								gameDate.PropBoxes[checkProp].gameObject.SetActive(false);
								gameUI.lock_audio.Play();
								GameResult.UsePropTimes++;
							}
						}
					}
				}
			}
		}
		else
		{
			gameDate.DisAllProp();
			ifPropShow = false;
		}
	}

	//-----道具使用函数----//
	public void LoadRocket()
	{
		// The arrays are built in child order, so child i of RocketsObj and child i of
		// RocketPanelObj both belong to rocket i.
		RocketAimImg = new Image[RocketPanelObj.childCount];
		for (int i = 0; i < RocketAimImg.Length; i++)
		{
			RocketAimImg[i] = RocketPanelObj.GetChild(i).GetComponent<Image>();
		}

		if (playSave.CheckRocketState())
		{
			ifUnlockRocket = true;
			Rockets = new Rocket[8];
		}
		else
		{
			ifUnlockRocket = false;
			Rockets = new Rocket[5];
		}
		for (int i = 0; i < Rockets.Length; i++)
		{
			Rockets[i] = RocketsObj.GetChild(i).GetComponent<Rocket>();
			// Damage is 150, plus 0 to 29, plus 5 per level. At level 4 with a roll of 10 that is
			// 180, and rockets from index 5 double it to 360.
			Rockets[i].Damage = 150 + UnityEngine.Random.Range(0, 30) + playSave.LevelSelect * 5;
			Rockets[i].Rock.gameObject.SetActive(false);
			Rockets[i].AimCursor.gameObject.SetActive(false);
			if (i > 4)
			{
				Rockets[i].gameObject.SetActive(true);
				Rockets[i].Damage += Rockets[i].Damage;
			}
		}
	}

	/// <summary>
	/// Rolls each Justin's damage once per level load: 40, plus 0 to 19, plus 2 per level. Every
	/// Justin is hidden until one is placed.
	/// </summary>
	public void LoadJustin()
	{
		for (Jindex = 0; Jindex < Justins.Length; Jindex++)
		{
			Justins[Jindex].Damage = 40 + UnityEngine.Random.Range(0, 20) + playSave.LevelSelect * 2;
			Justins[Jindex].FireEffect = Justins[Jindex].GunPoint.GetComponent<ParticleSystem>();
			Justins[Jindex].JustinObj.SetActive(false);
		}
	}

	/// <summary>
	/// Caches the plane's follow and muzzle components and rolls its damage: 30, plus 0 to 29, plus
	/// 2 per level. The plane stays hidden until UsePlane.
	/// </summary>
	public void LoadAirplane()
	{
		Airplane.smoothFollow = Airplane.transform.GetComponent<SmoothFollow>();
		Airplane.Damage = 30 + UnityEngine.Random.Range(0, 30) + playSave.LevelSelect * 2;
		Airplane.FireEffect_1 = Airplane.GunPoint_1.GetComponent<ParticleSystem>();
		Airplane.FireEffect_2 = Airplane.GunPoint_2.GetComponent<ParticleSystem>();
		Airplane.gameObject.SetActive(false);
	}

	/// <summary>
	/// Button handler for prop 0, refused while a Justin is being placed. Pressed during aiming
	/// before any rocket is aimed (addIndex 0), it cancels, hands the prop back through GetProp(0,
	/// 1) and resumes play; later in aiming it only plays the error sound. Otherwise it spends a
	/// prop, pauses play and opens the aim panel.
	/// </summary>
	public void UseRocket()
	{
		if (!ifSetJustin)//如果正在设置机枪则直接进入平行操作
		{
			if (ifSetRocketAim)
			{
				if (addIndex == 0)
				{
					ifSetRocketAim = false;
					Role.helpBtnText[0].text = playSave.GetProp(0, 1).ToString();
					gameUI.getBox_audio.Play();
					ifLaunch = false;
					ifRocketing = false;
					ifPlay = true;
					gameUI.ifPlay = true;
					Role.ifPlay = true;

					RocketPanelObj.gameObject.SetActive(false);
				}
				else
				{
					gameUI.error_audio.Play();
				}
			}
			else
			{
				propCountAfterUse = playSave.UseProp(0);
				// A result of -1 or less is taken as no prop available.
				if (propCountAfterUse > -1)
				{
					Role.helpBtnText[0].text = propCountAfterUse.ToString();

					ifPlay = false;
					gameUI.ifPlay = false;
					Role.ifPlay = false;
					RocketPanelObj.gameObject.SetActive(true);
					if (ifUnlockRocket)
					{
						RocketAimImg[5].sprite = RocketAimPict[3];                               //超级导弹之前都用黑色箭头——准备状态
						RocketAimImg[6].sprite = RocketAimPict[3];
						RocketAimImg[7].sprite = RocketAimPict[3];
					}
					else
					{
						RocketAimImg[5].sprite = RocketAimPict[2];                               //超级导弹之前都用灰色箭头——未准备状态
						RocketAimImg[6].sprite = RocketAimPict[2];
						RocketAimImg[7].sprite = RocketAimPict[2];
					}
					RocketAimImg[0].sprite = RocketAimPict[0];
					RocketAimImg[1].sprite = RocketAimPict[0];
					RocketAimImg[2].sprite = RocketAimPict[0];
					RocketAimImg[3].sprite = RocketAimPict[0];
					RocketAimImg[4].sprite = RocketAimPict[0];

					for (addIndex = 0; addIndex < Rockets.Length; addIndex++)                       //先初始化导弹的三个状态
					{
						Rockets[addIndex].ifReady = false;
						Rockets[addIndex].ifLaunching = false;
						Rockets[addIndex].ifBomb = false;
					}
					// addIndex restarts at 0, so RocketWork aims rocket 0 first.
					addIndex = 0;
					ifSetRocketAim = true;                                                          //调出导弹炸点选择锁定界面等的状态值
					ifLaunch = false;
					ifRocketing = false;
					// setAimTime starts the 15 s aim window that RocketWork checks.
					setAimTime = Time.time;

					gameUI.btn_audio.Play();
					GameResult.UsePropTimes++;
				}
				else
				{
					gameUI.error_audio.Play();
				}
			}
		}
		else
		{
			gameUI.error_audio.Play();
		}
	}

	/// <summary>
	/// Button handler for prop 1, refused while rockets are being aimed. Pressed again during
	/// placement, it cancels through GetProp(1, 1) and resumes play. Otherwise it takes the first
	/// Justin that is not enabled, spends a prop and starts placement with 120 bullets plus 2 per
	/// level, so level 10 gives 140.
	/// </summary>
	public void UseJustin()
	{
		if (!ifSetRocketAim)
		{
			if (ifSetJustin)
			{
				ifSetJustin = false;
				ifPlay = true;
				gameUI.ifPlay = true;
				Role.ifPlay = true;

				propCountAfterUse = playSave.GetProp(1, 1);
				Role.helpBtnText[1].text = propCountAfterUse.ToString();

				gameUI.getBox_audio.Play();
				return;
			}
			else
			{
				for (Jindex = 0; Jindex < Justins.Length; Jindex++)
				{
					if (!Justins[Jindex].ifEnable)
					{
						propCountAfterUse = playSave.UseProp(1);
						if (propCountAfterUse > -1)
						{
							Role.helpBtnText[1].text = propCountAfterUse.ToString();

							Justins[Jindex].Bullet = 120 + playSave.LevelSelect * 2;
							ifSetJustin = true;
							addJustinIndex = Jindex;
							Justins[Jindex].JustinObj.SetActive(false);
							ifPlay = false;
							gameUI.ifPlay = false;
							Role.ifPlay = false;

							gameUI.btn_audio.Play();
							GameResult.UsePropTimes++;

							return;
						}
						else
						{
							gameUI.error_audio.Play();
						}
					}
				}
			}
		}
		else
		{
			gameUI.error_audio.Play();
			return;
		}
		// Reached when the loop ends without starting a placement; this shows and plays
		// ShowJstFull.
		JustinFullAni.gameObject.SetActive(true);
		JustinFullAni.Play("ShowJstFull");
	}

	/// <summary>
	/// Starts the plane only when it is not already out and neither rocket aiming nor Justin
	/// placement is in progress. On success it gets 170 bullets plus 2 per level and takes a first
	/// target near the player.
	/// </summary>
	public void UsePlane()
	{
		if (!Airplane.ifEnable && !ifSetRocketAim && !ifSetJustin)
		{
			propCountAfterUse = playSave.UseProp(2);
			if (propCountAfterUse > -1)
			{
				Role.helpBtnText[2].text = propCountAfterUse.ToString();

				Airplane.gameObject.SetActive(true);
				Airplane.ifEnable = true;
				Airplane.FlyAudio.Play();
				Airplane.Ani.Play("AirFly");
				Airplane.Bullet = 170 + playSave.LevelSelect * 2;
				ChangeAirAttackAim();

				gameUI.btn_audio.Play();
				GameResult.UsePropTimes++;
			}
			else
			{
				gameUI.error_audio.Play();
			}
		}
		else
		{
			gameUI.error_audio.Play();
		}
	}

	/// <summary>
	/// Heals 30, capped at 100, like the HP pickup in PropWork. It also lowers UsePropTimes by 2,
	/// which lowers GameStar in GameFinish by 2.
	/// </summary>
	public void UseHPbox()
	{
		propCountAfterUse = playSave.UseProp(3);
		if (propCountAfterUse > -1)
		{
			Role.helpBtnText[3].text = propCountAfterUse.ToString();

			Role.HP += 30;
			if (Role.HP > 100)
				Role.HP = 100;

			Role.addEffect.Play();
			gameUI.btn_audio.Play();
			gameUI.getHP_audio.Play();
			GameResult.UsePropTimes -= 2;
		}
		else
		{
			gameUI.error_audio.Play();
		}
	}
	//-----------------------//

	private void GetMonsterAttackAudio()
	{
		// One sound for each child of MonsterAudiosObj; a random one plays whenever a monster is
		// switched into action 2.
		attackAudios = new AudioSource[MonsterAudiosObj.childCount];
		for (int i = 0; i < attackAudios.Length;i++ )
		{
			attackAudios[i] = MonsterAudiosObj.GetChild(i).GetComponent<AudioSource>();
		}
	}

	/// <summary>
	/// While ifPlay is true, each pass handles every active monster with HP above 0. It switches
	/// the monster's action by distance to the player, casts obstacle rays, keeps the monster on
	/// the ground and turns it toward the player. It then checks for loss and for falling through
	/// the floor. Once spawning has ended, it also checks for victory and points the arrow.
	/// </summary>
	IEnumerator CheckMonDisObs()
	{ 
		while (true)
		{
			if (ifPlay)
			{
				rolePos2D.x = Role.transform.position.x;
				rolePos2D.y = Role.transform.position.z;

				// Survivors are counted only after spawning ends; until then monAliveCount and
				// LeftMon keep their old values.
				if (!ifAliveMonster)
				{
					monAliveCount = 0;
				}

				for (s_index = 0; s_index < gameDate.AllMonsters.Length; s_index++)
				{
					if (gameDate.AllMonsters[s_index].State && gameDate.AllMonsters[s_index].HP > 0)
					{
						if (!ifAliveMonster)
						{
							monAliveCount++;
							// LeftMon takes the first three survivors in array order, not the
							// nearest ones.
							if (monAliveCount < 4)
							{
								LeftMon[monAliveCount - 1] = s_index;
							}
						}

						// Distance and obstacle checks apply only to actions 0 and 1; action 5 is
						// handled in the branch below.
						if (gameDate.AllMonsters[s_index].actionNum < 2)//怪物距离战斗时检测障碍物，比如栅栏会伤人
						{
							// Distance is summed per axis. Offsets of 0.1, 0.1 and 0.05 give 0.25,
							// under 0.3, so the monster switches to action 2. Under 5, a monster
							// in action 0 switches to action 1.
							dis = Mathf.Abs(Role.transform.position.x - gameDate.AllMonsters[s_index].gb.transform.position.x) +
								Mathf.Abs(Role.transform.position.y - gameDate.AllMonsters[s_index].gb.transform.position.y) +
								Mathf.Abs(Role.transform.position.z - gameDate.AllMonsters[s_index].gb.transform.position.z);
							if (dis < 0.3)
							{
								if (gameDate.AllMonsters[s_index].actionNum != 2)
								{
									gameDate.AllMonsters[s_index].SwitchAction(2);
									attackAudios[Random.Range(0, attackAudios.Length)].Play();
								}
							}
							else if (dis < 5 && gameDate.AllMonsters[s_index].actionNum == 0)
							{
								gameDate.AllMonsters[s_index].SwitchAction(1);
							}

							// The side rays start at box_L and box_R, point horizontally away from
							// gb's position and reach 0.45 units; any hit marks that side blocked.
							rayStart_L = gameDate.AllMonsters[s_index].box_L.position;
							dir_L = rayStart_L - gameDate.AllMonsters[s_index].gb.transform.position;
							dir_L.y = 0;
							if (Physics.Raycast(rayStart_L, dir_L, out hit, 0.45f))
							{
								gameDate.AllMonsters[s_index].ifLObs = true;
							}
							else
							{
								gameDate.AllMonsters[s_index].ifLObs = false;
							}

							rayStart_R = gameDate.AllMonsters[s_index].box_R.position;
							dir_R = rayStart_R - gameDate.AllMonsters[s_index].gb.transform.position;
							dir_R.y = 0;
							if (Physics.Raycast(rayStart_R, dir_R, out hit, 0.45f))
							{
								gameDate.AllMonsters[s_index].ifRObs = true;
							}
							else
							{
								gameDate.AllMonsters[s_index].ifRObs = false;
							}

							// The front ray is cast straight down from height 5 above box_F. If it
							// meets layer 12, the monster switches to action 2; any other hit
							// gives the ground height.
							rayStart_F = gameDate.AllMonsters[s_index].box_F.position;
							rayStart_F.y = 5;
							if (Physics.Raycast(rayStart_F, dir_F, out hit))
							{
								if (hit.transform.gameObject.layer == 12)
								{
									if (gameDate.AllMonsters[s_index].actionNum != 2)
									{
										gameDate.AllMonsters[s_index].SwitchAction(2);
										attackAudios[Random.Range(0, attackAudios.Length)].Play();
									}
								}
								else
								{
									// A step up of less than 1.2 lifts the monster to 0.1 above
									// the hit: ground at 0.5 under a monster at 0 puts it at 0.6.
									// A higher step with both sides blocked removes the monster
									// and adds 1 to AliveIncre. Flat or lower ground sets it 0.1
									// above the hit and moves it 0.1 forward.
									obsHighDis = hit.point.y - gameDate.AllMonsters[s_index].gb.transform.position.y;
									if (obsHighDis > 0)
									{
										if (obsHighDis < 1.2)
										{
											tempPosHeight.x = gameDate.AllMonsters[s_index].gb.transform.position.x;
											tempPosHeight.y = hit.point.y + 0.1f;
											tempPosHeight.z = gameDate.AllMonsters[s_index].gb.transform.position.z;
											gameDate.AllMonsters[s_index].gb.transform.position = tempPosHeight;
											gameDate.AllMonsters[s_index].shadowObj.position = tempPosHeight;
										}
										else
										{
											if (gameDate.AllMonsters[s_index].ifLObs && gameDate.AllMonsters[s_index].ifRObs)
											{
												gameDate.AllMonsters[s_index].gb.SetActive(false);
												gameDate.AllMonsters[s_index].State = false;
												gameDate.AliveIncre = gameDate.AliveIncre + 1;
											}
										}
									}
									else
									{
										tempPosHeight.x = gameDate.AllMonsters[s_index].gb.transform.position.x;
										tempPosHeight.y = hit.point.y + 0.1f;
										tempPosHeight.z = gameDate.AllMonsters[s_index].gb.transform.position.z;
										gameDate.AllMonsters[s_index].gb.transform.position = tempPosHeight;
										gameDate.AllMonsters[s_index].gb.transform.Translate(0, 0, 0.1f);
										gameDate.AllMonsters[s_index].shadowObj.position = gameDate.AllMonsters[s_index].gb.transform.position;
									}
								}
							}

							//如果没有碰到障碍物，则怪物会向目标移动
							if (!gameDate.AllMonsters[s_index].ifLObs && !gameDate.AllMonsters[s_index].ifRObs)
							{
								// Yaw toward the player, in degrees clockwise from +z.
								// Vector2.Angle only gives 0 to 180, so the result is mirrored to
								// 360 minus the angle when the player is at lower x. A player 1
								// unit along -x gives 90, mirrored to 270.
								gameDate.AllMonsters[s_index].aimAngleY = Vector2.Angle(Vector2.up, new Vector2(rolePos2D.x - gameDate.AllMonsters[s_index].gb.transform.position.x, rolePos2D.y - gameDate.AllMonsters[s_index].gb.transform.position.z));
								if (rolePos2D.x < gameDate.AllMonsters[s_index].gb.transform.position.x)
								{
									gameDate.AllMonsters[s_index].aimAngleY = 360 - gameDate.AllMonsters[s_index].aimAngleY;
								}
							}
						}
						else if (gameDate.AllMonsters[s_index].actionNum == 5)
						{
							// Action 5 hurts the player on each pass in which it is seen, then
							// puts the monster back into action 1.
							Role.GetHurt();
							if (gameDate.AllMonsters[s_index].HP > 0)
							{
								gameDate.AllMonsters[s_index].SwitchAction(1);
							}
						}
					}
				}
				// Loss waits until the role animation has finished; GameOver clears ifPlay, so it
				// runs only once.
				if (Role.HP <= 0)
				{
					if (!Role.role_ani.isPlaying)
						GameOver();
				}
				else if (Role.transform.position.y < -0.1)
				{
					// A role that falls below y -0.1 is put back at height 0.1, at its last x and
					// z.
					Role.transform.position = new Vector3(rolePos2D.x, 0.1f, rolePos2D.y); ;
				}

				if (!ifAliveMonster)
				{
					gameUI.LeftText.text = "Left: " + monAliveCount.ToString();
					// Zero survivors means victory. The first pass with Role.ifPlay set plays the
					// turn, pulls the camera in and grants any level unlock. Later passes call
					// GameFinish once that animation has ended.
					if (monAliveCount == 0)
					{
						if (Role.Arrow.gameObject.activeSelf)
						{
							Role.Arrow.gameObject.SetActive(false);
						}
						if (Role.ifPlay)                                                                       //进入胜利结算页面
						{
							Role.ifPlay = false;

							Role.role_ani.Play("turn_1");
							// Halves follow distance and height and doubles heightDamping; this
							// runs once, because Role.ifPlay is cleared above.
							Role.CamFollow.distance *= 0.5f;
							Role.CamFollow.height *= 0.5f;
							Role.CamFollow.heightDamping *= 2;

							// On levels 2, 7, 14 and 19, guns 1 to 4 are given when CheckGunState
							// returns 0 and UnlockGun succeeds. Level 5 shows SuperRocket when
							// UnlockRocket succeeds.
							switch (playSave.LevelSelect)
							{
								case 2:
									if (playSave.CheckGunState(1) == 0 && playSave.UnlockGun(1))
									{
										Role.ExGunInGame(false, 1);
										gameUI.LockGun.SetActive(true);
									}break;
								case 5:
									if (playSave.UnlockRocket())
									{
										gameUI.ExGunAni.gameObject.SetActive(true);
										gameUI.ExGunImg.sprite = SuperRocket;
										gameUI.ExGunAni.Play("ExGunAni");
									}break;
								case 7:
									if (playSave.CheckGunState(2) == 0 && playSave.UnlockGun(2))
									{
										Role.ExGunInGame(false, 2);
										gameUI.LockGun.SetActive(true);
									}break;
								case 14:
									if (playSave.CheckGunState(3) == 0 && playSave.UnlockGun(3))
									{
										Role.ExGunInGame(false, 3);
										gameUI.LockGun.SetActive(true);
									}break;
								case 19:
									if (playSave.CheckGunState(4) == 0 && playSave.UnlockGun(4))
									{
										Role.ExGunInGame(false, 4);
										gameUI.LockGun.SetActive(true);
									}break;
							}
						}
						else 
						{
							if (!Role.role_ani.isPlaying)
								GameFinish();
						}
					}
					else if (monAliveCount < 6)
					{
						if (!Role.Arrow.gameObject.activeSelf)
						{
							Role.Arrow.gameObject.SetActive(true);
						}
						// Fewer than 6 survivors shows the arrow. Starting at 20 means only a
						// monster closer than 20 (summed per axis) among LeftMon's first three can
						// be chosen; if none is, NearestIndex keeps its previous value.
						NearestDis = 20;
						for (leftMonIndex = 0; leftMonIndex < LeftMon.Length && leftMonIndex < monAliveCount && leftMonIndex < 3; leftMonIndex++)
						{
							s_index = LeftMon[leftMonIndex];
							tempDis = Mathf.Abs(Role.transform.position.x - gameDate.AllMonsters[s_index].gb.transform.position.x) +
							Mathf.Abs(Role.transform.position.y - gameDate.AllMonsters[s_index].gb.transform.position.y) +
							Mathf.Abs(Role.transform.position.z - gameDate.AllMonsters[s_index].gb.transform.position.z);
							if (tempDis < NearestDis)
							{
								NearestDis = tempDis;
								NearestIndex = s_index;
							}
						}
						RelativePos.x = gameDate.AllMonsters[NearestIndex].gb.transform.position.x - Role.transform.position.x;
						RelativePos.y = gameDate.AllMonsters[NearestIndex].gb.transform.position.z - Role.transform.position.z;
						// Arrow yaw is 180 minus the angle from +z, mirrored when the monster is
						// at higher x. A monster straight ahead along +z gives 180; one along +x
						// gives 90, then 270.
						NearestDis = Vector2.Angle(Vector2.up, RelativePos);
						NearestDis = 180 - NearestDis;
						if (RelativePos.x>0)
						{
							NearestDis = 360 - NearestDis;
						}
						Role.Arrow.rotation = Quaternion.Euler(0, NearestDis, 0);
					}
				}
			}
			yield return new WaitForSeconds(0.3f);
		}
	}
	//怪物复活函数
	IEnumerator ReliveMonster()
	{
		// Each second while playing, spawning advances one tick. Ticks 0 to 24 add AliveSpeed_1 to
		// AliveIncre, 25 to 34 add AliveSpeed_2, 35 to 49 add AliveSpeed_3, and 50 to 67 add
		// nothing. At 68 the counter resets, so the next tick is 1, and props become allowed.
		// RandomReliveMonster runs on every tick.
		while (true)
		{
			if (ifPlay)
			{
				if (ifAliveMonster)//如果还有未出的怪，就按下列规则出
				{
					if (gameDate.AllMonsterCount > 0)
					{
						if (MonProcess < 25)
						{
							gameDate.AliveIncre += gameDate.AliveSpeed_1;
						}
						else if (MonProcess < 35)
						{
							// At tick 30, props appear only from the second cycle on and stay for
							// 16 s; super monsters are allowed from then on.
							if (MonProcess == 30)
							{
								if (ifAllowProp)
								{
									gameDate.RandomProp();
									PropDisTime = Time.time + 16;//除了需要随机道具，PropDisTime还是bool值ifPropShow的开关
									ifPropShow = true;
								}

								gameDate.ifAllowSuper = true;
							}
							gameDate.AliveIncre += gameDate.AliveSpeed_2;
						}
						else if (MonProcess < 50)
						{
							gameDate.AliveIncre += gameDate.AliveSpeed_3;
						}
						else if (MonProcess < 68)
						{
						}
						else
						{
							MonProcess = 0;
							ifAllowProp = true;
						}
						gameDate.RandomReliveMonster();
						MonProcess++;
					}
					else//当出完时，关闭ifAliveMonster且关闭滑动条
					{
						// Spawning is over; from now on CheckMonDisObs counts survivors to decide
						// victory.
						ifAliveMonster = false;
						gameUI.MonFinishPanel.SetActive(true);
						Time_Slider.gameObject.SetActive(false);
					}
				}
				// Runs every second even after spawning ends, so the score stays current.
				RefreshNumText();

			}
			yield return new WaitForSeconds(1);
		}
	}
	/// <summary>
	/// Every 0.0943 s while playing, each enabled Justin with bullets checks its target. The target
	/// must be alive and within 6 units of GunPoint on each axis, otherwise ChangeJustinAttackAim
	/// looks for a new one. A ray toward the target, with slight random spread, turns the Justin
	/// and fires one bullet if it meets layer 9. When no Justin has bullets left, ifJustinFire
	/// stays false and the loop idles until JustinWork sets it again.
	/// </summary>
	IEnumerator JustinFire()
	{
		while (true)
		{
			if (ifPlay && ifJustinFire)
			{
				ifJustinFire = false;
				for (JfireIndex = 0; JfireIndex < Justins.Length; JfireIndex++)
				{
					if (Justins[JfireIndex].ifEnable)
					{
						if (Justins[JfireIndex].Bullet > 0)
						{
							ifJustinFire = true;
							// ifJFire starts false for each Justin and turns true only on a hit;
							// if it stays false, the fire sound stops and the tracers collapse to
							// the origin.
							ifJFire = false;
							if (gameDate.AllMonsters[Justins[JfireIndex].AttackAim].State && gameDate.AllMonsters[Justins[JfireIndex].AttackAim].HP > 0)
							{
								attackDis = Justins[JfireIndex].GunPoint.position.x - gameDate.AllMonsters[Justins[JfireIndex].AttackAim].gb.transform.position.x;
								if (attackDis > -6 && attackDis < 6)
								{
									attackDis = Justins[JfireIndex].GunPoint.position.y - gameDate.AllMonsters[Justins[JfireIndex].AttackAim].gb.transform.position.y;
									if (attackDis > -6 && attackDis < 6)
									{
										attackDis = Justins[JfireIndex].GunPoint.position.z - gameDate.AllMonsters[Justins[JfireIndex].AttackAim].gb.transform.position.z;
										if (attackDis > -6 && attackDis < 6)
										{
											checkMonDir = gameDate.AllMonsters[Justins[JfireIndex].AttackAim].gb.transform.position - Justins[JfireIndex].GunPoint.position;
											// A jitter of up to 0.01 per axis spreads the shot
											// slightly.
											checkMonDir.x += Random.Range(-0.01f, 0.01f);
											checkMonDir.y += Random.Range(-0.01f, 0.01f);
											checkMonDir.z += Random.Range(-0.01f, 0.01f);
											if (Physics.Raycast(Justins[JfireIndex].GunPoint.position, checkMonDir, out checkMonHit))
											{
												//继续瞄准目标对象
												checkMonDir = gameDate.AllMonsters[Justins[JfireIndex].AttackAim].gb.transform.position - Justins[JfireIndex].gameObject.transform.position;
												// Base yaw is measured from +z and mirrored to 360
												// minus the angle when the target is at lower x.
												relativeAngle = Vector3.Angle(Vector3.forward, checkMonDir);
												if (checkMonDir.x < 0)
												{
													relativeAngle = 360 - relativeAngle;
												}
												Justins[JfireIndex].RotBas.rotation = Quaternion.Euler(270, relativeAngle, 0);

												checkMonDir = gameDate.AllMonsters[Justins[JfireIndex].AttackAim].gb.transform.position - Justins[JfireIndex].Gun.position;
												// Pitch is the angle from up minus 180 and is
												// applied only below -80. A target level with the
												// gun (90 from up) gives -90 and tilts the gun; one
												// steeply below (150 from up) gives -30 and leaves
												// the gun as it is.
												relativeAngle = Vector3.Angle(Vector3.up, checkMonDir) - 180;
												if (relativeAngle < -80)
												{
													Justins[JfireIndex].Gun.rotation = Quaternion.Euler(relativeAngle, Justins[JfireIndex].Gun.rotation.eulerAngles.y, Justins[JfireIndex].Gun.rotation.eulerAngles.z);
												}

												if (checkMonHit.transform.gameObject.layer == 9)
												{
													Justins[JfireIndex].FireEffect.Play();
													if (!Justins[JfireIndex].JustinAudio.isPlaying)
													{
														Justins[JfireIndex].JustinAudio.Play();
													}
													// Tracers and hit effects are used as a ring, with
													// FireLineIndex wrapping to 0 past the end.
													if (Justins[JfireIndex].FireLineIndex >= Justins[JfireIndex].FireLine.Length)
													{
														Justins[JfireIndex].FireLineIndex = 0;
													}
													Justins[JfireIndex].FireLine[Justins[JfireIndex].FireLineIndex].SetPosition(0, Justins[JfireIndex].GunPoint.position);
													Justins[JfireIndex].FireLine[Justins[JfireIndex].FireLineIndex].SetPosition(1, checkMonHit.point);
													Justins[JfireIndex].HitEffect[Justins[JfireIndex].FireLineIndex].transform.position = checkMonHit.point;
													Justins[JfireIndex].HitEffect[Justins[JfireIndex].FireLineIndex].Play();
													Justins[JfireIndex].FireLineIndex++;
													ifJFire = true;

													Justins[JfireIndex].Bullet--;
													// The Monster component is read from the hit
													// transform's grandparent.
													J_hitMon = checkMonHit.transform.parent.parent.GetComponent<Monster>();
													J_hitMon.ifHited = true;
													if (J_hitMon.HP > 0)
													{
														J_hitMon.HP -= Justins[JfireIndex].Damage;
														// The hit that takes HP to zero or below is the kill,
														// and gives the reward.
														if (J_hitMon.HP <= 0)
														{
															if (J_hitMon.ifSuper)
															{
																if (gameUI.Super_Coin_Eff_1.isPlaying)
																{
																	if (!gameUI.Super_Coin_Eff_2.isPlaying)
																	{
																		gameUI.Super_Coin_Eff_2.transform.position = J_hitMon.transform.position;
																		gameUI.Super_Coin_Eff_2.Play();
																	}
																}
																else
																{
																	gameUI.Super_Coin_Eff_1.transform.position = J_hitMon.transform.position;
																	gameUI.Super_Coin_Eff_1.Play();
																}
																playSave.Score += 30;
																Role.monDieAudio[Random.Range(0, Role.monDieAudio.Length)].Play();
															}
															else 
															{
																playSave.Score++;
																if (checkMonHit.point.z - Role.transform.position.z < 6 && checkMonHit.point.z - Role.transform.position.z > -6)
																{
																	Role.monDieAudio[Random.Range(0, Role.monDieAudio.Length)].Play();                             //只在枪枪人耳边响，且一枪打一只的情况下放这个杀怪音效
																}
															}
															J_hitMon.SwitchAction(4);
														}
													}
													else
													{
														// Hitting a monster whose HP is already 0 or less
														// only sends action 4 again and gives no score.
														J_hitMon.SwitchAction(4);
													}
												}
											}
										}
										else
										{
											ChangeJustinAttackAim();
										}
									}
									else
									{
										ChangeJustinAttackAim();
									}
								}
								else
								{
									ChangeJustinAttackAim();
								}
							}
							else
							{
								ChangeJustinAttackAim();
							}

							if (!ifJFire)
							{
								if (Justins[JfireIndex].JustinAudio.isPlaying)
								{
									Justins[JfireIndex].JustinAudio.Stop();
								}
								Justins[JfireIndex].FireLineIndex = 0;
								while (Justins[JfireIndex].FireLineIndex < Justins[JfireIndex].FireLine.Length)
								{
									Justins[JfireIndex].FireLine[Justins[JfireIndex].FireLineIndex].SetPosition(0, Vector3.zero);
									Justins[JfireIndex].FireLine[Justins[JfireIndex].FireLineIndex].SetPosition(1, Vector3.zero);
									Justins[JfireIndex].FireLineIndex++;
								}
							}
						}
						else
						{
							// Out of bullets: the Justin is disabled, hidden and its tracers
							// cleared, freeing it for UseJustin.
							Justins[JfireIndex].ifEnable = false;
							if (Justins[JfireIndex].JustinAudio.isPlaying)
							{
								Justins[JfireIndex].JustinAudio.Stop();
							}
							Justins[JfireIndex].JustinObj.SetActive(false);
							Justins[JfireIndex].FireLineIndex = 0;
							while (Justins[JfireIndex].FireLineIndex < Justins[JfireIndex].FireLine.Length)
							{
								Justins[JfireIndex].FireLine[Justins[JfireIndex].FireLineIndex].SetPosition(0, Vector3.zero);
								Justins[JfireIndex].FireLine[Justins[JfireIndex].FireLineIndex].SetPosition(1, Vector3.zero);
								Justins[JfireIndex].FireLineIndex++;
							}
						}
					}
				}
			}
			else
			{
				// While paused or idle, every Justin sound is stopped.
				for (JfireIndex = 0; JfireIndex < Justins.Length; JfireIndex++)
				{
					if (Justins[JfireIndex].JustinAudio.isPlaying)
					{
						Justins[JfireIndex].JustinAudio.Stop();
					}
				}
			}
			yield return new WaitForSeconds(0.0943f);
		}
	}
	/// <summary>
	/// Every 0.0785 s while playing with the plane out. With bullets, it shoots at its target if
	/// that is within 5 units on each axis, alternating muzzles, otherwise it retargets; then it
	/// steers around obstacles. Without bullets, it climbs 0.1 per tick and is removed above y 10:
	/// from y 2 that takes 80 ticks, about 6.3 s.
	/// </summary>
	IEnumerator AirplaneFire()
	{
		while (true)
		{
			if (ifPlay && Airplane.ifEnable)
			{
				if (Airplane.Bullet > 0)
				{
					ifAirFire = false;

					if (gameDate.AllMonsters[Airplane.AttackAim].State && gameDate.AllMonsters[Airplane.AttackAim].HP > 0)
					{
						airAttackDis = Airplane.transform.position.x - gameDate.AllMonsters[Airplane.AttackAim].gb.transform.position.x;
						if (airAttackDis > -5 && airAttackDis < 5)
						{
							airAttackDis = Airplane.transform.position.y - gameDate.AllMonsters[Airplane.AttackAim].gb.transform.position.y;
							if (airAttackDis > -5 && airAttackDis < 5)
							{
								airAttackDis = Airplane.transform.position.z - gameDate.AllMonsters[Airplane.AttackAim].gb.transform.position.z;
								if (airAttackDis > -5 && airAttackDis < 5)
								{
									// AirHit runs before the toggle, so it reads the same
									// ifLeftOrRight value to play the matching muzzle effect.
									if (ifLeftOrRight)
									{
										AirHit(Airplane.GunPoint_1.position);
									}
									else
									{
										AirHit(Airplane.GunPoint_2.position);
									}
									ifLeftOrRight = !ifLeftOrRight;
								}
								else
								{
									ChangeAirAttackAim();
								}
							}
							else
							{
								ChangeAirAttackAim();
							}
						}
						else
						{
							ChangeAirAttackAim();
						}
					}
					else
					{
						ChangeAirAttackAim();
					}
					if (!ifAirFire)
					{
						if (Airplane.FireAudio.isPlaying)
						{
							Airplane.FireAudio.Stop();
						}
						Airplane.FireLineIndex = 0;
						while (Airplane.FireLineIndex < Airplane.FireLine.Length)
						{
							Airplane.FireLine[Airplane.FireLineIndex].SetPosition(0, Vector3.zero);
							Airplane.FireLine[Airplane.FireLineIndex].SetPosition(1, Vector3.zero);
							Airplane.FireLineIndex++;
						}
						// More than 100 blocked shots in a row force a new target.
						if (noAttTimes > 100)
						{
							ChangeAirAttackAim();
						}
					}
					AirCheckObs();
					
				}
				else
				{
					if (Airplane.FireAudio.isPlaying)
					{
						Airplane.FireAudio.Stop();
					}
					if (Airplane.smoothFollow.enabled)
					{
						Airplane.smoothFollow.enabled = false;
					}
					Airplane.transform.Translate(0, 0.1f, 0);

					if (Airplane.transform.position.y > 10)
					{
						Airplane.ifEnable = false;
						Airplane.FlyAudio.Stop();
						Airplane.gameObject.SetActive(false);
					}
					Airplane.FireLineIndex = 0;
					while (Airplane.FireLineIndex < Airplane.FireLine.Length)
					{
						Airplane.FireLine[Airplane.FireLineIndex].SetPosition(0, Vector3.zero);
						Airplane.FireLine[Airplane.FireLineIndex].SetPosition(1, Vector3.zero);
						Airplane.FireLineIndex++;
					}
				}
			}
			else
			{
				if (Airplane.FireAudio.isPlaying)
				{
					Airplane.FireAudio.Stop();
				}
			}
			yield return new WaitForSeconds(0.0785f);
		}
	}

	/// <summary>
	/// Retargets the Justin at JfireIndex, so it only works as meant inside JustinFire's loop. It
	/// takes the first alive monster in array order within 6 units of GunPoint on each axis whose
	/// ray from GunPoint meets layer 9. The Justin turns toward each candidate as it is tried. If
	/// none qualifies, AttackAim is left unchanged.
	/// </summary>
	private void ChangeJustinAttackAim()
	{
		for (J_monIndex = 0; J_monIndex < gameDate.AllMonsters.Length; J_monIndex++)
		{
			if (gameDate.AllMonsters[J_monIndex].State && gameDate.AllMonsters[J_monIndex].HP > 0)
			{
				attackDis = Justins[JfireIndex].GunPoint.position.x - gameDate.AllMonsters[J_monIndex].gb.transform.position.x;
				if (attackDis > -6 && attackDis < 6)
				{
					attackDis = Justins[JfireIndex].GunPoint.position.y - gameDate.AllMonsters[J_monIndex].gb.transform.position.y;
					if (attackDis > -6 && attackDis < 6)
					{
						attackDis = Justins[JfireIndex].GunPoint.position.z - gameDate.AllMonsters[J_monIndex].gb.transform.position.z;
						if (attackDis > -6 && attackDis < 6)
						{
							checkMonDir = gameDate.AllMonsters[J_monIndex].gb.transform.position - Justins[JfireIndex].gameObject.transform.position;
							relativeAngle = Vector3.Angle(Vector3.forward, checkMonDir);
							if (checkMonDir.x < 0)
							{
								relativeAngle = 360 - relativeAngle;
							}
							Justins[JfireIndex].RotBas.rotation = Quaternion.Euler(270, relativeAngle, 0);

							checkMonDir = gameDate.AllMonsters[J_monIndex].gb.transform.position - Justins[JfireIndex].Gun.position;
							relativeAngle = Vector3.Angle(Vector3.up, checkMonDir) - 180;
							if (relativeAngle < -80)
							{
								Justins[JfireIndex].Gun.rotation = Quaternion.Euler(relativeAngle, Justins[JfireIndex].Gun.rotation.eulerAngles.y, Justins[JfireIndex].Gun.rotation.eulerAngles.z);
							}

							checkMonDir = gameDate.AllMonsters[J_monIndex].gb.transform.position - Justins[JfireIndex].GunPoint.position;
							if (Physics.Raycast(Justins[JfireIndex].GunPoint.position, checkMonDir, out checkMonHit))
							{
								if (checkMonHit.transform.gameObject.layer == 9)
								{
									Justins[JfireIndex].AttackAim = J_monIndex;
									break;
								}
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Picks the first alive monster in array order within 4 units of the player, not of the plane,
	/// on each axis, and makes the plane follow it. If there is no candidate, following is switched
	/// off and AttackAim keeps its old value.
	/// </summary>
	private void ChangeAirAttackAim()
	{
		ifFindAim = false;
		for (A_monIndex = 0; A_monIndex < gameDate.AllMonsters.Length; A_monIndex++)
		{
			if (gameDate.AllMonsters[A_monIndex].State && gameDate.AllMonsters[A_monIndex].HP > 0)
			{
				airAttackDis = Role.transform.position.x - gameDate.AllMonsters[A_monIndex].gb.transform.position.x;
				if (airAttackDis > -4 && airAttackDis < 4)
				{
					airAttackDis = Role.transform.position.y - gameDate.AllMonsters[A_monIndex].gb.transform.position.y;
					if (airAttackDis > -4 && airAttackDis < 4)
					{
						airAttackDis = Role.transform.position.z - gameDate.AllMonsters[A_monIndex].gb.transform.position.z;
						if (airAttackDis > -4 && airAttackDis < 4)
						{
							Airplane.AttackAim = A_monIndex;
							Airplane.smoothFollow.enabled = true;
							Airplane.smoothFollow.target = gameDate.AllMonsters[A_monIndex].gb.transform;
							Airplane.smoothFollow.ifMoveOrFollow = true;

							ifFindAim = true;
							break;
						}
					}
				}
			}
		}
		if (!ifFindAim)
		{
			Airplane.smoothFollow.enabled = false;
		}
	}

	/// <summary>
	/// Casts 1-unit rays from Airplane.gb's position toward CheckPos_F, GunPoint_2 and GunPoint_1,
	/// in that order. The first ray that hits moves the plane 0.3 back, left or right, so there is
	/// at most one correction per tick.
	/// </summary>
	private void AirCheckObs()
	{
		AirCheckObsDir = Airplane.CheckPos_F.position - Airplane.gb.position;
		if (Physics.Raycast(Airplane.gb.position, AirCheckObsDir, 1))
		{
			Airplane.transform.Translate(Vector3.back * 0.3f);
		}
		else
		{
			AirCheckObsDir = Airplane.GunPoint_2.position - Airplane.gb.position;
			if (Physics.Raycast(Airplane.gb.position, AirCheckObsDir, 1))
			{
				Airplane.transform.Translate(Vector3.left * 0.3f);
			}
			else
			{
				AirCheckObsDir = Airplane.GunPoint_1.position - Airplane.gb.position;
				if (Physics.Raycast(Airplane.gb.position, AirCheckObsDir, 1))
				{
					Airplane.transform.Translate(Vector3.right * 0.3f);
				}
			}
		}
	}

	/// <summary>
	/// Fires one shot from startPos at the plane's target, with up to 0.01 of spread per axis. A
	/// layer-9 hit spends a bullet and damages the monster, scoring kills as JustinFire does. Any
	/// other hit adds to noAttTimes; a ray that hits nothing changes neither.
	/// </summary>
	private void AirHit(Vector3 startPos)
	{
		airCheckMonDir = gameDate.AllMonsters[Airplane.AttackAim].gb.transform.position - startPos;
		airCheckMonDir.x += Random.Range(-0.01f, 0.01f);
		airCheckMonDir.y += Random.Range(-0.01f, 0.01f);
		airCheckMonDir.z += Random.Range(-0.01f, 0.01f);
		if (Physics.Raycast(startPos, airCheckMonDir, out airCheckMonHit))
		{
			if (airCheckMonHit.transform.gameObject.layer == 9)
			{
				Airplane.Bullet--;
				ifAirFire = true;
				if (ifLeftOrRight)
				{
					Airplane.FireEffect_1.Play();
				}
				else
				{
					Airplane.FireEffect_2.Play();
				}

				// As in JustinFire, the Monster component is read from the hit transform's
				// grandparent.
				A_hitMon = airCheckMonHit.transform.parent.parent.GetComponent<Monster>();
				A_hitMon.ifHited = true;
				if (A_hitMon.HP > 0)
				{
					A_hitMon.HP -= Airplane.Damage;
					if (A_hitMon.HP <= 0)
					{
						if (A_hitMon.ifSuper)
						{
							playSave.Score += 30;
							if (gameUI.Super_Coin_Eff_1.isPlaying)
							{
								if (!gameUI.Super_Coin_Eff_2.isPlaying)
								{
									gameUI.Super_Coin_Eff_2.transform.position = A_hitMon.transform.position;
									gameUI.Super_Coin_Eff_2.Play();
								}
							}
							else
							{
								gameUI.Super_Coin_Eff_1.transform.position = A_hitMon.transform.position;
								gameUI.Super_Coin_Eff_1.Play();
							}
							Role.monDieAudio[Random.Range(0, Role.monDieAudio.Length)].Play();
						}
						else 
						{
							playSave.Score += 1;
							if (airCheckMonHit.point.z - Role.transform.position.z < 6 && airCheckMonHit.point.z - Role.transform.position.z > -6)
							{
								Role.monDieAudio[Random.Range(0, Role.monDieAudio.Length)].Play();                             //只在枪枪人耳边响，且一枪打一只的情况下放这个杀怪音效
							}
						}
						
						
						A_hitMon.SwitchAction(4);
					}
				}
				else
				{
					A_hitMon.SwitchAction(4);
				}

				if (!Airplane.FireAudio.isPlaying)
				{
					Airplane.FireAudio.Play();
				}
				if (Airplane.FireLineIndex >= Airplane.FireLine.Length)
				{
					Airplane.FireLineIndex = 0;
				}
				Airplane.FireLine[Airplane.FireLineIndex].SetPosition(0, startPos);
				Airplane.FireLine[Airplane.FireLineIndex].SetPosition(1, airCheckMonHit.point);
				Airplane.HitEffect[Airplane.FireLineIndex].transform.position = airCheckMonHit.point;
				Airplane.HitEffect[Airplane.FireLineIndex].Play();
				Airplane.FireLineIndex++;
				noAttTimes = 0;
			}
			else
			{
				noAttTimes++;
			}
		}
	}


	//刷新显示的分数和进度
	private void RefreshNumText()
	{
		// Shows how many monsters have been spawned: with maxValue 100 and 40 still to spawn, the
		// slider reads 60.
		Time_Slider.value = Time_Slider.maxValue - gameDate.AllMonsterCount;
		ScoreText.text = playSave.Score.ToString();
	}

	/// <summary>
	/// Picks a prop kind from 0 to 3 and a count from minCount to maxCount minus 1, then grants it;
	/// (1, 3) gives 1 or 2. Both values stay in ranProp and propCount for the caller to show.
	/// </summary>
	private void GetRanAward(int minCount, int maxCount)
	{
		ranProp = Random.Range(0, 4);
		propCount = Random.Range(minCount, maxCount);
		playSave.GetProp(ranProp, propCount);
	}

	//暂停游戏
	public void PauseGame()
	{
		// Clears all three ifPlay flags, stops monster and role animations and the plane sound,
		// and stores the pause time for PlayGame.
		ifPlay = false;
		gameUI.ifPlay = false;
		Role.ifPlay = false;
		if (Airplane.FlyAudio.isPlaying)
		{
			Airplane.FlyAudio.Stop();
		}
		gameUI.PausePanel.SetActive(true);
		gameUI.PausePanel.GetComponent<Animation>().Play("ShowPanel");
		for (s_index = 0; s_index < gameDate.AllMonsters.Length; s_index++)
		{
			gameDate.AllMonsters[s_index].gb_ani.Stop();
		}
		Role.role_ani.Stop();

		GameResult.PauseTime = Time.time;
		gameUI.btn_audio.Play();
		gameUI.FuzzyWork(true);
	}

	//继续游戏
	public void PlayGame()
	{
		ifPlay = true;
		gameUI.ifPlay = true;
		Role.ifPlay = true;
		// PauseTime becomes the pause length and is added to StartTime. Started at 10, paused at
		// 100 and resumed at 130 gives a 30 s pause and a StartTime of 40.
		GameResult.PauseTime = Time.time - GameResult.PauseTime;
		GameResult.StartTime += GameResult.PauseTime;

		gameUI.PausePanel.SetActive(false);
		gameUI.FuzzyWork(false);
		if (Airplane.ifEnable)
		{
			Airplane.FlyAudio.Play();
		}
	}

	/// <summary>
	/// Two-press confirmation for leaving (ifBack true, scene 1) or restarting (false, scene 2).
	/// The first press opens Alert_Menu in that mode. Pressing the same button again loads the
	/// scene; pressing the other button switches the alert's mode.
	/// </summary>
	public void BackOrReplay(bool ifBack)
	{
		if (gameUI.Alert_Menu.gameObject.activeSelf)
		{
			if (ifBack)
			{
				if (gameUI.ifBackOrReplay)
				{
					Application.LoadLevel(1);
				}
				else
				{
					gameUI.ifBackOrReplay = ifBack;
					gameUI.Alert_Menu.sprite = gameUI.ReturnSprite;
				}
			}
			else
			{
				if (gameUI.ifBackOrReplay)
				{
					gameUI.ifBackOrReplay = ifBack;
					gameUI.Alert_Menu.sprite = gameUI.RestartSprite;
				}
				else
				{
					Application.LoadLevel(2);
				}
			}
		}
		else
		{
			gameUI.Alert_Menu.gameObject.SetActive(true);
			gameUI.ifBackOrReplay = ifBack;
			if (ifBack)
			{
				gameUI.Alert_Menu.sprite = gameUI.ReturnSprite;
			}
			else
			{
				gameUI.Alert_Menu.sprite = gameUI.RestartSprite;
			}
		}
	}

	//游戏结束函数
	private void GameOver()
	{
		// Loss result: stops play, monster animations and the plane sound. Points and props follow
		// spawn progress: above 0.9 gives 100 and two awards, above 0.8 gives 80 and one award,
		// above 0.6 gives 50, and anything else gives 20. The score is saved last.
		GameResult.ifWin = false;

		ifPlay = false;
		gameUI.ifPlay = false;
		for (s_index = 0; s_index < gameDate.AllMonsters.Length; s_index++)
		{
			gameDate.AllMonsters[s_index].gb_ani.Stop();
		}
		if (Airplane.FlyAudio.isPlaying)
		{
			Airplane.FlyAudio.Stop();
		}

		GameResult.Award_2.gameObject.SetActive(false);
		GameResult.Award_3.gameObject.SetActive(false);

		// Progress is the share already spawned, as RefreshNumText shows it. Example: 100 in total
		// with 5 unspawned gives 0.95, which is above 0.9, so the player gets 100 points and two
		// random prop awards.
		pointDis = (Time_Slider.maxValue - gameDate.AllMonsterCount) / Time_Slider.maxValue;
		if (pointDis > 0.9)
		{
			GameResult.Award_2.gameObject.SetActive(true);
			GameResult.Award_3.gameObject.SetActive(true);
			GameResult.Num_1.text = "100";
			playSave.Score += 100;
			GetRanAward(1, 3);
			// Each award image is read right after its GetRanAward call, because the next call
			// overwrites ranProp and propCount.
			GameResult.Award_2.sprite = gameUI.PropPict[ranProp];
			GameResult.Num_2.text = propCount.ToString();
			GetRanAward(1, 3);
			GameResult.Award_3.sprite = gameUI.PropPict[ranProp];
			GameResult.Num_3.text = propCount.ToString();
		}
		else if (pointDis > 0.8)
		{
			GameResult.Award_2.gameObject.SetActive(true);
			GameResult.Num_1.text = "80";
			playSave.Score += 80;
			GetRanAward(1, 3);
			GameResult.Award_2.sprite = gameUI.PropPict[ranProp];
			GameResult.Num_2.text = propCount.ToString();
		}
		else if (pointDis > 0.6)
		{
			GameResult.Num_1.text = "50";
			playSave.Score += 50;
		}
		else
		{
			GameResult.Num_1.text = "20";
			playSave.Score += 20;
		}
		GameResult.Ani.gameObject.SetActive(true);
		GameResult.Ani.Play("ShowResultPanel");
		playSave.SaveScore();
	}

	//当完成游戏关卡后的函数
	private void GameFinish()
	{
		// Win result. Base GameStar is 100 under 310 s, 80 under 340 s, else 60, plus bonuses.
		// Below 80 gives one star, below 100 two, otherwise three, each with larger score and prop
		// awards. Example: 320 s gives 80; BeforeUseGun 3 adds 6, UsePropTimes 5 adds 5, and
		// SuperTimes 12 with CrazyTimes 3 add (int)(2.4 + 1.5) = 3, for 94 and two stars.
		GameResult.ifWin = true;

		ifPlay = false;
		gameUI.ifPlay = false;
		if (Airplane.FlyAudio.isPlaying)
		{
			Airplane.FlyAudio.Stop();
		}
		// Pauses are excluded, because PlayGame moved StartTime forward by each one.
		GameResult.GameTime = Time.time - GameResult.StartTime;
		if (GameResult.GameTime < 310)
		{
			GameResult.GameStar = 100;
		}
		else if (GameResult.GameTime < 340)
		{
			GameResult.GameStar = 80;
		}
		else
		{
			GameResult.GameStar = 60;
		}
		GameResult.GameStar += Role.BeforeUseGun * 2 + GameResult.UsePropTimes + (int)(Role.SuperTimes * 0.2f + Role.CrazyTimes * 0.5f);
		GameResult.Award_2.gameObject.SetActive(true);
		GameResult.Award_3.gameObject.SetActive(true);
		if (GameResult.GameStar < 80)
		{
			GameResult.Num_1.text = "100";
			playSave.Score += 100;
			GetRanAward(1, 3);
			GameResult.Award_2.sprite = gameUI.PropPict[ranProp];
			GameResult.Num_2.text = propCount.ToString();
			GetRanAward(1, 3);
			GameResult.Award_3.sprite = gameUI.PropPict[ranProp];
			GameResult.Num_3.text = propCount.ToString();

			GameResult.Start_1.SetActive(true);
			GameResult.Start_2.SetActive(false);
			GameResult.Start_3.SetActive(false);

			// LevelComplete receives the star count, 1 to 3.
			playSave.LevelComplete(1);
		}
		else if (GameResult.GameStar < 100)
		{
			GameResult.Num_1.text = "200";
			playSave.Score += 200;
			GetRanAward(2, 4);
			GameResult.Award_2.sprite = gameUI.PropPict[ranProp];
			GameResult.Num_2.text = propCount.ToString();
			GetRanAward(2, 4);
			GameResult.Award_3.sprite = gameUI.PropPict[ranProp];
			GameResult.Num_3.text = propCount.ToString();

			GameResult.Start_1.SetActive(true);
			GameResult.Start_2.SetActive(true);
			GameResult.Start_3.SetActive(false);

			playSave.LevelComplete(2);
		}
		else
		{
			GameResult.Num_1.text = "300";
			playSave.Score += 300;
			GetRanAward(3, 5);
			GameResult.Award_2.sprite = gameUI.PropPict[ranProp];
			GameResult.Num_2.text = propCount.ToString();
			GetRanAward(3, 5);
			GameResult.Award_3.sprite = gameUI.PropPict[ranProp];
			GameResult.Num_3.text = propCount.ToString();

			GameResult.Start_1.SetActive(true);
			GameResult.Start_2.SetActive(true);
			GameResult.Start_3.SetActive(true);

			playSave.LevelComplete(3);
		}
		GameResult.Ani.gameObject.SetActive(true);
		GameResult.Ani.Play("ShowResultPanel");

		// The alert appears when the new score can pay for any gun's upgrade cost.
		if (CheckGunLevelUp())
		{
			gameUI.Alert_Gun.gameObject.SetActive(true);
		}
		else
		{
			gameUI.Alert_Gun.gameObject.SetActive(false);
		}

		playSave.SaveScore();
		gameUI.FuzzyWork(true);
	}

	/// <summary>
	/// After a win, advances LevelSelect, saves it and reloads scene 2, up to level 79; at 79
	/// nothing happens. After a loss, scene 2 reloads at the same level.
	/// </summary>
	public void PlayNextLevel()
	{
		if (GameResult.ifWin)
		{
			if (playSave.LevelSelect < 79)
			{
				playSave.LevelSelect += 1;
				playSave.SaveSelect();
				Application.LoadLevel(2);
			}
			else
			{
				//结束了
			}
		}
		else
		{
			Application.LoadLevel(2);
		}
		
	}

	/// <summary>
	/// Sets each active monster's HP to 0 and sends it to action 4, with no score.
	/// </summary>
	private void KillMonster()
	{
		for (int i = 0; i < gameDate.AllMonsters.Length; i++)
		{
			if(gameDate.AllMonsters[i].State)
			{
				gameDate.AllMonsters[i].HP = 0;
				gameDate.AllMonsters[i].SwitchAction(4);
			}
		}
	}

	/// <summary>
	/// True when the score exceeds 800 and covers the cost of any of guns 0 to 4; a GetGunUpCost
	/// result of 0 or less is skipped.
	/// </summary>
	private bool CheckGunLevelUp()
	{
		if (playSave.Score > 800)
		{
			int upCount = 0;                   //这个变量用来存计量武器是否可升级
			for (int i = 0; i < 5; i++)
			{
				upCount = playSave.GetGunUpCost(i);//i:检测的武器索引;upCount:检测到的费用
				if (upCount > 0)
				{
					if (playSave.Score >= upCount) { return true; }
				}
			}
			return false;
		}
		return false;
	}
	//对弹出菜单界面的按钮的监控
	public void LoadLevel_NoAlert(bool ifBack)
	{

		// Loads without the confirmation step: scene 1 when ifBack is true, else scene 2.
		if (ifBack)
		{
			Application.LoadLevel(1);
		}
		else
		{
			Application.LoadLevel(2);
		}
		gameUI.btn_audio.Play();
	}
}
