/*
 * Controls one pooled enemy slot. GetRayPos must run first to cache the child probe transforms and
 * the Animation. Relive rolls new stats and scale, then starts walking. PerformAction advances a
 * state machine keyed by actionNum, where 5 means idle after an attack. SwitchAction sets a state
 * and plays its animation, and Move turns toward aimAngleY or away from flagged obstacles before
 * stepping forward. State goes false when the enemy dies or ends a bomb at zero HP, which frees
 * the slot.
 */
using UnityEngine;

public class Monster : MonoBehaviour {

	public int Num;	//槽位编号
	public int levelNum;	//关卡编号
	public GameObject gb;
	public Animation gb_ani;
	public bool State;	//当前状态 false为关闭
	public bool ifSuper;

		public int HP;
		public float walkSpeed;
		public int actionNum;	//0-walk 1-run 2-attack 3-bomb 4-die
		public bool ifLObs;
		public bool ifRObs;
		public bool ifHited;
		public Transform box_L,box_R,box_F;
		public Transform shadowObj;
		public float aimAngleY;
		private float angleDiff;
		private Vector3 tempScale;
		

	
	

	//-------初始获取射线对象
	public void GetRayPos(){
		box_L = gb.transform.GetChild(0).GetChild(0);
		box_R = gb.transform.GetChild(0).GetChild(1);
		box_F = gb.transform.GetChild(0).GetChild(2);
		shadowObj = transform.GetChild(transform.childCount - 1);
		gb_ani = gb.GetComponent<Animation>();
	}



	//-------------------------------------对象操作函数
	public void Relive(bool ifAllowSuper){
		// When super enemies are allowed, the roll has a 1-in-11 chance; at level 5 a super has
		// 2400 HP.
		if(ifAllowSuper == true &&  Random.Range(0,11) == 8){
			HP = 2000 + levelNum * 80;
			tempScale.x = 2.5f;
			tempScale.y = 2.5f;
			tempScale.z = 2.5f;
			gb.transform.localScale = tempScale;
			walkSpeed = 0.007f;
			ifSuper = true;
		}else{
			ifSuper = false;
			// E.g. Num 3 at level 5 gets 100 + 6 + 5 plus 0 to 29, giving 111 to 140.
			HP = 100 + Num + Num + levelNum + Random.Range(0,30);
			// walkSpeed first holds a random scale and is then replaced by the real speed.
			walkSpeed = Random.Range(1f,1.4f);
			tempScale.x = walkSpeed;
			tempScale.y = walkSpeed;
			tempScale.z = walkSpeed;
			gb.transform.localScale = tempScale;
			walkSpeed = Random.Range(0.015f,0.025f);
		}
		
		gb.SetActive(true);
		State = true;
		ifHited = false;
		
		SwitchAction(0);
		
	}
	
	

	//--------------执行当前状态
	public void PerformAction(){
			switch(actionNum){
			case 0:
			
					if(gb_ani.isPlaying == false){
						gb_ani.Play("walk");
					}
					Move();
					break;
			case 1:
					if(gb_ani.isPlaying == false){
						gb_ani.Play("run");
					}
					Move();
					break;
			case 2:
					if(gb_ani.isPlaying == false){
						// After the attack animation ends, the enemy idles in state 5 until
						// switched.
						actionNum = 5;
					}	   
					break;
			case 3:
					if(gb_ani.isPlaying == false){
						// A bomb animation ends in running if the enemy still has HP, and
						// otherwise frees the slot.
						if(HP > 0){
		        			SwitchAction(1);
						}else{
							State = false;
							gb.SetActive(false);	
						}
					}
					break;
			case 4:
			        if(gb_ani.isPlaying == false){
						State = false;
						gb.SetActive(false);			        
					}	
					break;
				case 5:	
				break;
			}
	}
	
	
	
	//---------------敌人移动函数
	
	private void Move(){

	
			
		if(ifHited == false){
		
			if(ifLObs == true){
				gb.transform.Rotate(Vector3.up,4.0f);
			}
			else if(ifRObs == true){
				gb.transform.Rotate(Vector3.up,-4.0f);
			}
			else{
				// The gap is taken as an absolute value; past 180 the turn goes the other way,
				// e.g. aim 350 and heading 10 turns -2 per call through 0.
				angleDiff = aimAngleY -  gb.transform.eulerAngles.y;
				if(angleDiff != 0){
					
					if(angleDiff < 0){
						angleDiff = -angleDiff;
					}
					
					if(angleDiff > 180){
						if(aimAngleY > gb.transform.eulerAngles.y){
							gb.transform.Rotate(Vector3.up,-2.0f);
						}else{
							gb.transform.Rotate(Vector3.up,2.0f);
						}
					}else if(angleDiff > 2.0f){
						if(aimAngleY > gb.transform.eulerAngles.y){
							gb.transform.Rotate(Vector3.up,2.0f);
						}else{
							gb.transform.Rotate(Vector3.up,-2.0f);
						}
					}
					else{
						// Within 2 degrees the heading snaps to the aim.
						gb.transform.rotation = Quaternion.Euler(gb.transform.eulerAngles.x,aimAngleY,gb.transform.eulerAngles.z);
					}
				}
			}

			if(actionNum == 1){
				if(ifLObs == true || ifRObs == true){
					// Running is twice walkSpeed, and an obstacle flag halves either speed.
					gb.transform.Translate(Vector3.forward * walkSpeed,Space.Self);
				}else{
					gb.transform.Translate(Vector3.forward * walkSpeed * 2.0f,Space.Self);
				}
			}
			else{
				if(ifLObs == true || ifRObs == true){
					gb.transform.Translate(Vector3.forward * walkSpeed * 0.5f,Space.Self);
				}else{
					gb.transform.Translate(Vector3.forward * walkSpeed,Space.Self);
				}
			}	
		}else{
			
			//非超级僵尸才能后退
			if(ifSuper == false){
				// A hit spends this call on a 0.2 knockback, skipped for super enemies, and clears
				// the flag.
				gb.transform.Translate(-Vector3.forward * 0.2f,Space.Self);
			}
			ifHited = false;	
		}

	}
	
	//-------------切换到另一状态
	public void SwitchAction(int aimNum){
		
		switch(aimNum){
		case 0:
				actionNum = 0;
				gb_ani.Play("walk");
				break;
		case 1:
				actionNum = 1;
				gb_ani.Play("run");
				break;
		case 2:
				actionNum = 2;
				gb_ani.Play("attack");
				break;
		case 3:
				actionNum = 3;
				gb_ani.Play("bomb");
				break;
		case 4:
				actionNum = 4;
				gb_ani.Play("die");	
				break;
		}
		
	}
		








}
