/*
 * Runs the main menu. On Start it loads one PlayerSave, restores the saved role and gun, and
 * starts background music if that option is on. Button handlers then cycle roles and guns, open
 * and close the level, store and upgrade panels, and save the selection before loading scene 2.
 * Opening a panel calls FuzzyWork to start fading in FuzzyBackImg, which Update steps every frame,
 * and closing one fades it out. The level panel pages through LevelData eight entries at a time.
 * The upgrade panel spends Score through PlayerSave and writes it to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuUI : MonoBehaviour {



	//----------玩家数据
	private PlayerSave playerSave;


	//----------角色与枪管理
	private int stayAniNum;
	public Animation role_ani;
	public Material RoleMat;
	public GameObject[] Gun;


	//----------UI面板
	public GameObject LevelPanel;
	public GameObject StorePanel;


	//----------游戏声音
	public AudioSource btnAudio;
	public AudioSource remindAudio;
	public AudioSource errAudio;
	public AudioSource getAudio;

	//----------UI_Anim
	private Animation PanelAni;
	public GameObject gun_lock;

	//---------关卡面板_UI
	private bool ifLoadedLevBtn;
	public Transform LevelBtnObj;
	/// <summary>
	/// Filled from the children of LevelBtnObj the first time the level panel opens, then reused.
	/// </summary>
	private Image[] LevelBtnImg;
	private Text[] LevelBtnText;
	public Sprite[] LevelStatePict;

	public Transform PageNumObj;
	private Image[] PageNumImg;

	/// <summary>
	/// Eight levels per page; ShowLevelPage sets levelStartIndex to levelPageNum * 8, and
	/// SelectLevelByBtn adds it to the pressed button's index.
	/// </summary>
	private int levelPageNum;
	private int levelStartIndex;
	public Sprite PageNum_Off;
	public Sprite PageNum_On;


	//--------枪管理面板_UI
	public GameObject UpPanel;
	public Sprite[] GunPict;
	public Image[] Up_points;
	public Image GunImg;
	public Image Up_Lock;
	public Text CostText;
	public Animation Coin_Ain;
	/// <summary>
	/// Gun shown on the upgrade panel, kept apart from GunSelect and wrapped within 0 to 4.
	/// </summary>
	private int ShowGunIndex;
	private int ShowGunState;
	/// <summary>
	/// Set by ShowCost and read by UpgradeGun, so an upgrade always uses the cost that was last
	/// shown.
	/// </summary>
	private int UpCost;
	public Animation Lock_Ani;

	//---------背景_UI
	public Image FuzzyBackImg;
	private Color FuzzyColor = Color.white;
	/// <summary>
	/// ifFuzzyWork is true while a fade runs; ifFuzzyShow gives its direction, true for fading in.
	/// </summary>
	private bool ifFuzzyWork;
	private bool ifFuzzyShow;


	//-----------背景音乐
	public AudioSource BackMusic;

	public Sprite[] AlertSprite;
	public Image Alert;
	public Animation AlertAni;


	//-------------
	void Start () {
		playerSave = new PlayerSave();
		playerSave.GetPlayerData();

		//--------角色
		playerSave.RoleSelect -= 1;
		loadNextRole();
		// loadNextRole leaves a role animation playing; stopping it lets loadNextGun below run,
		// since that method does nothing while role_ani plays.
		if(role_ani.isPlaying){
			role_ani.Stop();
		}


		//--------枪管理
		playerSave.GunSelect -= 1;
		loadNextGun();


		//--------播放背景音乐
		if(playerSave.ifPlayMusic == true){
			BackMusic.Play();
		}
	}


	void Update () {

		//------背景渐变
		if(ifFuzzyWork == true){

			if(ifFuzzyShow == true){
				// Alpha moves 0.05 per frame, so a full fade takes about 20 frames.
				FuzzyColor.a += 0.05f;
				if(FuzzyColor.a >= 1){
					ifFuzzyWork = false;
					FuzzyBackImg.color = FuzzyColor;
				}
				else{
					FuzzyBackImg.color = FuzzyColor;		
				}
			}else{
				FuzzyColor.a -= 0.05f;
				if(FuzzyColor.a <= 0){
					ifFuzzyWork = false;
					// A finished fade-out hides the backdrop instead of leaving a clear image
					// active.
					FuzzyBackImg.gameObject.SetActive(false);
				}
				else{
					FuzzyBackImg.color = FuzzyColor;		
				}
			}

		}

	}


	//--------------------------------------------角色与枪处理
	public void loadNextRole(){
		btnAudio.Play();
		// Presses during a role animation are ignored, though the click sound still plays.
		if(role_ani.isPlaying == false){
		playerSave.RoleSelect += 1;
		if(playerSave.RoleSelect > 3){
			playerSave.RoleSelect = 0;
		}

		switch(playerSave.RoleSelect){
		case 0:
			// Each role shows a different region of the shared material's texture, chosen only by
			// this offset.
			RoleMat.mainTextureOffset = new Vector2(0f,0f);			
		break;
		case 1:
			RoleMat.mainTextureOffset = new Vector2(0.505f,0f);
		break;
		case 2:
			RoleMat.mainTextureOffset = new Vector2(0f,-0.446f);
		break;
		case 3:
			RoleMat.mainTextureOffset = new Vector2(0.504f,-0.447f);
		break;
		}
		RandomRoleAni();
		}
	}

	public void loadNextGun(){
		btnAudio.Play();
		if(role_ani.isPlaying == false){
		playerSave.GunSelect += 1;
		if(playerSave.GunSelect > 4){
			playerSave.GunSelect = 0;
		}
		
		//-------枪模型和锁处理
		for(int t = 0;t < 5;t++){
			if(t == playerSave.GunSelect){
				Gun[t].SetActive(true);
		
				// A state of 0 or less shows the lock and an alert for the selected gun.
				if(playerSave.CheckGunState(t) > 0){
					gun_lock.SetActive(false);
					Alert.gameObject.SetActive(false);
				}else{
					remindAudio.Play();
					Alert.gameObject.SetActive(true);
					AlertAni.Play("ShowAlert");
					
					gun_lock.SetActive(true);
					
					// Gun t uses AlertSprite[t - 1]; gun 0 has no case, so the alert keeps the
					// sprite it had before.
					switch(t){
					case 1:
						Alert.sprite = AlertSprite[0];							
						break;
					case 2:
						Alert.sprite = AlertSprite[1];							
						break;
					case 3:
						Alert.sprite = AlertSprite[2];							
						break;
					case 4:
						Alert.sprite = AlertSprite[3];							
						break;
					}
					
				}
			}else{
				Gun[t].SetActive(false);
			}
		}
		RandomRoleAni();
		}
	}




	//----------------------------------------UI面板操作

	public void StartLevel(){

		btnAudio.Play();

		playerSave.GetNextLevel();
		playerSave.SaveSelect();
		Application.LoadLevel(2);
	}

	public void ShowLevelPanel(){
		
		btnAudio.Play();

		playerSave.GetNextLevel();

		LevelPanel.SetActive(true);
		PanelAni = LevelPanel.GetComponent<Animation>();
		PanelAni.Play("ShowPanel");


		// E.g. LevelSelect 13 opens on page 1, which shows levels 9 to 16.
		levelPageNum = playerSave.LevelSelect / 8;

		// The child lookups run only on the first open, and later opens reuse the arrays.
		if(ifLoadedLevBtn == false){
			LevelBtnImg = new Image[LevelBtnObj.childCount];
			LevelBtnText = new Text[LevelBtnObj.childCount];
			
			PageNumImg = new Image[PageNumObj.childCount];
			
			
			for(int t = 0;t < LevelBtnObj.childCount;t++){
				LevelBtnImg[t] = LevelBtnObj.GetChild(t).GetComponent<Image>();
				// Each level button's first child carries its number label.
				LevelBtnText[t] = LevelBtnImg[t].transform.GetChild(0).GetComponent<Text>();

			}
			for(int t = 0;t < PageNumObj.childCount;t++){
				PageNumImg[t] = PageNumObj.GetChild(t).GetComponent<Image>();
			}

			ifLoadedLevBtn = true;
		}

	

		ShowLevelPage();
		FuzzyWork(true);	

	}

	public void ShowStorelPanel(){

		btnAudio.Play();

		StorePanel.SetActive(true);
		PanelAni = StorePanel.GetComponent<Animation>();
		PanelAni.Play("ShowPanel");

		FuzzyWork(true);		

	}


	public void SelectLevelByBtn(int BtnIndex){
	
		// Button indexes are relative to the page, e.g. button 3 on page 2 selects index 19.
		BtnIndex += levelStartIndex;
		// A '8' in LevelData marks a level that cannot be chosen.
		if(playerSave.LevelData[BtnIndex] != '8'){	
			btnAudio.Play();
			playerSave.LevelSelect = BtnIndex;
			playerSave.SaveSelect();
			Application.LoadLevel(2);		
		}
		else{
			errAudio.Play();
		}

	}










	//------------------内部调用函数
	public void RandomRoleAni(){
		// The int range excludes 4, so the result is 0 to 3; 3 matches no case and starts no
		// animation.
		stayAniNum = Random.Range(0,4);
		switch(stayAniNum){
		case 0:
			role_ani.Play("look");
		break;
		case 1:
			role_ani.Play("turn_1");
		break;
		case 2:
			role_ani.Play("turn_2");
		break;
		}
	}

	public void FrontPage(){
		// Stops at the first page without wrapping.
		if(levelPageNum > 0){
			levelPageNum -= 1;	
		}
		btnAudio.Play();
		ShowLevelPage();
	}

	public void NextPage(){

		levelPageNum += 1;
		// Wraps from page 9 back to 0, so there are ten pages covering indexes 0 to 79.
		if(levelPageNum > 9){
			levelPageNum = 0;
		}
		btnAudio.Play();
		ShowLevelPage();

	}

	public void ClosePanel(int panelIndex){

		// 0 closes the level panel, 1 the store and 2 the upgrade panel; any index still fades the
		// backdrop out.
		switch(panelIndex){
		case 0:
			LevelPanel.SetActive(false);
		break;
		case 1:
			StorePanel.SetActive(false);
		break;
		case 2:
			UpPanel.SetActive(false);
		break;
		}
		btnAudio.Play();
		FuzzyWork(false);
	}


	//---------显示关卡页
	public void ShowLevelPage(){
		
		// E.g. page 3 starts at index 24, and its buttons read LevelData[24] onward.
		levelStartIndex = levelPageNum * 8;
		
		for(int t = 0;t < LevelBtnImg.Length;t++){
			
			LevelBtnText[t].color = Color.white;
			
			// States '0' to '3' pick sprites 0 to 3, and any other character, '8' included, picks
			// sprite 4.
			switch(playerSave.LevelData[levelStartIndex + t]){
			case '0':
				LevelBtnImg[t].sprite = LevelStatePict[0];
				break;
			case '1':
				LevelBtnImg[t].sprite = LevelStatePict[1];
				break;
			case '2':
				LevelBtnImg[t].sprite = LevelStatePict[2];
				break;
			case '3':
				LevelBtnImg[t].sprite = LevelStatePict[3];
				break;
			default:
				LevelBtnImg[t].sprite = LevelStatePict[4];
				break;
			}
			
			// Labels are 1-based, so index 24 shows "25".
			LevelBtnText[t].text = (levelStartIndex + t + 1).ToString();
			
		}
		
		for(int t = 0;t < PageNumImg.Length;t++){
			// Only the marker for the current page gets the On sprite.
			if(levelPageNum == t){
				PageNumImg[t].sprite = PageNum_On;	
			}else{
				PageNumImg[t].sprite = PageNum_Off;	
			}
		}

	}

	//-----------显示强化界面
	public void ShowUpPanel(){
		UpPanel.SetActive(true);
		PanelAni = UpPanel.GetComponent<Animation>();
		PanelAni.Play("ShowPanel");

		ShowUp();
	}

	public void ShowUp(){
		ShowGunState = playerSave.CheckGunState(ShowGunIndex);
		Up_Lock.enabled = false;

		ShowCost();
		// State 0 shows the lock; state n from 1 to 5 lights n - 1 of the four points, e.g. state
		// 3 lights two.
		switch(ShowGunState){
		case 0:
			Up_Lock.enabled = true;
			Up_points[0].enabled = false;
			Up_points[1].enabled = false;
			Up_points[2].enabled = false;
			Up_points[3].enabled = false;
			break;
		case 1:
			Up_points[0].enabled = false;
			Up_points[1].enabled = false;
			Up_points[2].enabled = false;
			Up_points[3].enabled = false;
			break;
		case 2:
			Up_points[0].enabled = true;
			Up_points[1].enabled = false;
			Up_points[2].enabled = false;
			Up_points[3].enabled = false;
			break;
		case 3:
			Up_points[0].enabled = true;
			Up_points[1].enabled = true;
			Up_points[2].enabled = false;
			Up_points[3].enabled = false;
			break;
		case 4:
			Up_points[0].enabled = true;
			Up_points[1].enabled = true;
			Up_points[2].enabled = true;
			Up_points[3].enabled = false;
			break;
		case 5:
			Up_points[0].enabled = true;
			Up_points[1].enabled = true;
			Up_points[2].enabled = true;
			Up_points[3].enabled = true;
			break;
		}

		// Called again on each gun change, but FuzzyWork does nothing while the backdrop is
		// already shown.
		FuzzyWork(true);
		btnAudio.Play();
	}




	private void ShowCost(){

		GunImg.sprite = GunPict[ShowGunIndex];

		UpCost = playerSave.GetGunUpCost(ShowGunIndex);
		// GetGunUpCost returns 0 for a locked gun and -1 for a fully upgraded one; any other value
		// is the price.
		if(UpCost == 0){
			CostText.text = "Locked！";
		}
		else if(UpCost == -1){
			CostText.text = "Highest！";
		}
		else{
			CostText.text = UpCost.ToString() + "/" + playerSave.Score.ToString();
			// The cost is drawn red when Score cannot cover it.
			if(playerSave.Score >= UpCost){
				CostText.color = Color.white;
			}else{
				CostText.color = Color.red;
			}		
		}
	}

	public void ShowNextGunUp(){
		ShowGunIndex += 1;
		if(ShowGunIndex > 4){
			ShowGunIndex = 0;
		}
		ShowUp();
		btnAudio.Play();
	}
	
	public void ShowFrontGunUp(){
		ShowGunIndex -= 1;
		if(ShowGunIndex < 0){
			ShowGunIndex = 4;
		}
		ShowUp();
		btnAudio.Play();
	}

	public void UpgradeGun(){

		// Acts on UpCost cached by the last ShowUp, so ShowUp must run before this is pressed; a
		// value of -1 does nothing.
		if(UpCost == 0){
			Lock_Ani.Play("GunLocket");
			errAudio.Play();
		}else if(UpCost != -1){
			if(playerSave.Score >= UpCost){
				playerSave.Score -= UpCost;
				playerSave.LevelUpGun(ShowGunIndex);
				// Score is stored at once, so the spend lasts even if the menu is left without
				// another save.
				PlayerPrefs.SetInt("Score",playerSave.Score);
				// Redraws points and cost for the new state.
				ShowUp();
				getAudio.Play();

			}else{
				Coin_Ain.Play("CoinNotEnough");
				CostText.color = Color.red;
				errAudio.Play();
			}
		}

	}


	//-------------背景渐变处理
	private void FuzzyWork(bool ifShow){

			// Fade-in starts from alpha 0 and fade-out from 1, with the image active either way
			// until Update finishes.
			ifFuzzyWork = true;

			if(ifShow == true){
				// A backdrop already showing is left as is, so opening a second panel does not
				// restart the fade from clear; one still fading out fades in again from clear.
				if(FuzzyBackImg.gameObject.activeSelf == true && ifFuzzyShow == true){
					ifFuzzyWork = false;
					return;
				}else{
				FuzzyColor.a = 0;
				}
			}else{
				FuzzyColor.a = 1;
			}
			FuzzyBackImg.gameObject.SetActive (true);
			ifFuzzyShow = ifShow;
			FuzzyBackImg.color = FuzzyColor;	
	}



















}
