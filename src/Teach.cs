/*
 * Runs a step-by-step tutorial as a frame-driven state machine. While ifTeach is set, Update
 * switches on TeachStep, and each case polls Role input, score or flags on GC, lights marker
 * objects as tasks are done, and advances when its condition holds. Each advance plays "ShowAlert"
 * on AlertAni, swaps TeachAlert to the next TeachSprite entry and moves or hides ArrowAni
 * pointers. The three item buttons start disabled and are made interactable one at a time.
 * delayTime is a frame counter reset at most transitions, and the private Req flags are reused
 * with different meanings in different steps.
 */
using UnityEngine.UI;
using UnityEngine;
using System;

/// <summary>
/// Steps index up to TeachSprite[10] and ArrowAni[5], so these arrays need at least 11 and 6
/// entries. All references are public fields assigned from outside.
/// </summary>
public class Teach : MonoBehaviour
{
    // 教學流程
    public GameControl GC;      // 參考遊戲控制
    public Player Role;         // 參考角色控制

    // 元件參考
    public Sprite[] TeachSprite;    // 教學提示圖
    public Image TeachAlert;        // 提示圖片
    public int TeachStep;           // 教學進度
    public Animation AlertAni;
    
    public Animation[] ArrowAni;    // 箭頭動畫
    public Button btn_Rockrt;
    public Button btn_Justin;
    public Button btn_Plane;

    // 步驟流程
    public bool ifTeach;
    /// <summary>
    /// The meaning of the Req flags depends on the step. In steps 1 and 2 they record up, down,
    /// right and left deflections, and in step 7 Req_1 and Req_2 record launch and flight. They
    /// latch true and are cleared only on specific transitions, so tasks can be done in any order
    /// across frames.
    /// </summary>
    private bool Req_1, Req_2, Req_3, Req_4;
    /// <summary>
    /// Holds Role.playerSave.Score as taken when entering step 3 and step 5; progress in those
    /// steps is the score gain since then.
    /// </summary>
    private int Req_Num;

    // 教學訊號
    public GameObject rock_Back, rock_L, rock_R, rock_U, rock_D;
    public GameObject kill_Back, kill_1, kill_2, kill_3;

    //延時
    private int delayTime;

    void Update()
    {
        // Nothing runs until ifTeach is set, and only step 11 clears it.
        if (ifTeach)
        {
            switch (TeachStep)
            {
                // Runs for a single frame: it resets everything step 1 relies on and moves
                // straight to step 1, so input is first checked on the next frame.
                case 0:
                    AlertAni.Play("ShowAlert");
                    TeachAlert.sprite = TeachSprite[0];
                    ArrowAni[0].gameObject.SetActive(true);
                    ArrowAni[0].Play("Point_1");                    
                    TeachStep = 1;
                    // GC.ifPlay is false through the movement and rotation steps, and is set true
                    // for the scoring steps 3 and 5 and at the end.
                    GC.ifPlay = false;
                    btn_Rockrt.interactable = false;
                    btn_Justin.interactable = false;
                    btn_Plane.interactable = false;
                    rock_Back.SetActive(true);
                    rock_L.SetActive(false);
                    rock_R.SetActive(false);
                    rock_U.SetActive(false);
                    rock_D.SetActive(false);
                    kill_Back.SetActive(false);
                    Req_1 = false;
                    Req_2 = false;
                    Req_3 = false;
                    Req_4 = false;
                    delayTime = 0;
                    break;
                case 1:
                    // The ±0.6 thresholds require a strong deflection. Vertical and Horizontal are
                    // tested independently, so Vertical 0.8 with Horizontal -0.7 sets Req_1 and
                    // Req_4 in one frame, but up and down can never both register in the same
                    // frame.
                    if (Role.Vertical > 0.6f)
                        {
                        Req_1 = true;
                        // Checking activeSelf first means SetActive is called only once, when the
                        // marker first turns on.
                        if (!rock_U.activeSelf)
                        {
                            rock_U.SetActive(true);
                        }
                    }
                    else if (Role.Vertical < -0.6f)
                    {
                        Req_2 = true;
                        if (!rock_D.activeSelf)
                        {
                            rock_D.SetActive(true);                            
                        }
                    }
                    if (Role.Horizontal > 0.6f)
                    {
                        Req_3 = true;
                        if (!rock_R.activeSelf)
                        {
                            rock_R.SetActive(true);
                        }
                    }
                    else if (Role.Horizontal < -0.6f)
                    {
                        Req_4 = true;
                        if (!rock_L.activeSelf)
                        {
                            rock_L.SetActive(true);
                        }
                    }

                    // Once all four directions have been seen, delayTime counts every frame
                    // whatever the current input, so the player can let go and the step still
                    // ends.
                    if(Req_1 && Req_2 && Req_3 && Req_4) 
                    {
                        delayTime++;
                    }

                    // After 21 counted frames the movement step ends. The direction markers and
                    // Req flags are cleared here so step 2 can reuse them from scratch.
                    if(delayTime > 20)
                    {
                        AlertAni.Play("ShowAlert");
                        TeachAlert.sprite = TeachSprite[1];
                        ArrowAni[0].gameObject.SetActive(false);
                        ArrowAni[1].gameObject.SetActive(true);
                        ArrowAni[1].Play("Point_2");
                        rock_L.SetActive(false);
                        rock_R.SetActive(false);
                        rock_U.SetActive(false);
                        rock_D.SetActive(false);
                        Req_1 = false;
                        Req_2 = false;
                        Req_3 = false;
                        Req_4 = false;
                        TeachStep = 2;
                        delayTime = 0;
                    }
                    break;
                case 2:
                    // Follows the same pattern as step 1, but reads Role.RotX for up/down and
                    // Role.RotY for right/left, reusing the same four markers and flags.
                    if (Role.RotX > 0.6f)
                    {
                        Req_1 = true;
                        if (!rock_U.activeSelf)
                        {
                            rock_U.SetActive(true);
                        }
                    }
                    else if (Role.RotX < -0.6f)
                    {
                        Req_2 = true;
                        if (!rock_D.activeSelf)
                        {
                            rock_D.SetActive(true);
                        }
                    }
                    if (Role.RotY > 0.6f)
                    {
                        Req_3 = true;
                        if (!rock_R.activeSelf)
                        {
                            rock_R.SetActive(true);
                        }
                    }
                    else if (Role.RotY < -0.6f)
                    {
                        Req_4 = true;
                        if (!rock_L.activeSelf)
                        {
                            rock_L.SetActive(true);
                        }
                    }
                    
                    if (Req_1 && Req_2 && Req_3 && Req_4)
                    {
                        delayTime++;
                    }

                    if (delayTime > 20)
                    {
                        AlertAni.Play("ShowAlert");
                        TeachAlert.sprite = TeachSprite[2];
                        ArrowAni[1].gameObject.SetActive(false);
                        // Leaving step 2 swaps the direction marker group for the kill marker
                        // group with all three unlit. The score baseline is taken in the same
                        // frame GC.ifPlay is set true, so the count starts at zero.
                        rock_Back.SetActive(false);
                        kill_Back.SetActive(true);
                        kill_1.SetActive(false);
                        kill_2.SetActive(false);
                        kill_3.SetActive(false);
                        Req_Num = Role.playerSave.Score;
                        TeachStep = 3;
                        GC.ifPlay = true;
                        delayTime = 0;
                    }
                    break;
                case 3:
                    // Markers light by score gain over Req_Num: a gain of 1 lights kill_1, 2
                    // lights kill_2, and 3 or more lights all three. For example, with Req_Num 40
                    // and a score of 43 the difference is 3, so all three turn on. A gain that
                    // skips past 1 or 2 is covered by the >= 3 branch.
                    if(Role.playerSave.Score - Req_Num == 1)
                    {
                        if (!kill_1.activeSelf)
                        {
                            kill_1.SetActive(true);
                        }
                    }
                    else if (Role.playerSave.Score - Req_Num == 2)
                    {
                        if (!kill_2.activeSelf)
                        {
                            kill_2.SetActive(true);
                        }
                    }
                    else if (Role.playerSave.Score - Req_Num >= 3)
                    {
                        if (!kill_1.activeSelf)
                        {
                            kill_1.SetActive(true);
                        }
                        if (!kill_2.activeSelf)
                        {
                            kill_2.SetActive(true);
                        }
                        if (!kill_3.activeSelf)
                        {
                            kill_3.SetActive(true);
                        }

                        // Counts only while the gain is at least 3, so the step ends 21 frames
                        // after the third point.
                        delayTime++;

                        if (delayTime > 20)
                        {
                            AlertAni.Play("ShowAlert");
                            TeachAlert.sprite = TeachSprite[3];                            
                            TeachStep = 4;
                            GC.ifPlay = false;
                            kill_Back.SetActive(false);
                            delayTime = 0;
                        }
                    }
                    break;
                case 4:
                    // Needs a press and then a release. delayTime counts frames while
                    // Role.ifPointDown holds, and the step advances on the first frame it is false
                    // with more than 5 counted. Holding for 6 frames gives 6, and the release then
                    // passes 6 > 5. A 3-frame tap leaves 3 and nothing happens; that count carries
                    // into the next press because it is not reset.
                    if (Role.ifPointDown)
                    {
                        delayTime++;
                    }
                    else if (delayTime > 5)
                    {
                        AlertAni.Play("ShowAlert");
                        TeachAlert.sprite = TeachSprite[4];
                        Req_Num = Role.playerSave.Score;
                        TeachStep = 5;
                        GC.ifPlay = true;
                        kill_Back.SetActive(true);
                        kill_1.SetActive(false);
                        kill_2.SetActive(false);
                        kill_3.SetActive(false);
                        delayTime = 0;
                    }
                    break;
                case 5:
                    // Here delayTime adds up every frame Role.ifPointDown is true, whatever the
                    // score, and is checked only once the gain reaches 3. The step therefore needs
                    // three points and more than 20 pointer-down frames in total, in either order.
                    if (Role.ifPointDown)
                    {
                        delayTime++;
                    }
                    if (Role.playerSave.Score - Req_Num == 1)
                    {
                        if (!kill_1.activeSelf)
                        {
                            kill_1.SetActive(true);
                        }
                    }
                    else if (Role.playerSave.Score - Req_Num == 2)
                    {
                        if (!kill_2.activeSelf)
                        {
                            kill_2.SetActive(true);
                        }
                    }
                    else if (Role.playerSave.Score - Req_Num >= 3)
                    {
                        if (!kill_1.activeSelf)
                        {
                            kill_1.SetActive(true);
                        }
                        if (!kill_2.activeSelf)
                        {
                            kill_2.SetActive(true);
                        }
                        if (!kill_3.activeSelf)
                        {
                            kill_3.SetActive(true);
                        }

                        if (delayTime > 20)
                        {
                            AlertAni.Play("ShowAlert");
                            TeachAlert.sprite = TeachSprite[5];
                            ArrowAni[2].gameObject.SetActive(true);
                            ArrowAni[2].Play("Point_3");
                            // Before step 6, the first item button is enabled and
                            // GC.playSave.GetProp(0, 1) is called. Steps 7 and 9 do the same with
                            // indices 1 and 2 for the other buttons.
                            GC.playSave.GetProp(0, 1);
                            TeachStep = 6;
                            GC.ifPlay = false;
                            kill_Back.SetActive(false);
                            btn_Rockrt.interactable = true;
                            delayTime = 0;
                        }                       
                    }
                    break;
                case 6:
                    // Waits on GC.ifSetRocketAim, then clears Req_1 and Req_2 so step 7 can reuse
                    // them as the launch and flight flags.
                    if(GC.ifSetRocketAim)
                    {
                        AlertAni.Play("ShowAlert");
                        TeachAlert.sprite = TeachSprite[6];
                        ArrowAni[2].gameObject.SetActive(false);
                        TeachStep = 7;
                        Req_1 = false;
                        Req_2 = false;
                        delayTime = 0;
                    }
                    break;
                case 7:
                    // Both flags latch, so counting starts only after a launch and a flight have
                    // been seen and GC.ifRocketing is false again. It advances only on frames that
                    // are not rocketing.
                    if (GC.ifLaunch)            // 發射飛彈 Req_1 true
                    {
                        Req_1 = true;
                    }

                    if (GC.ifRocketing)         // 飛彈飛行中
                    {
                        Req_2 = true;
                    }
                    else                        // 飛彈飛行結束
                    {
                        if (Req_1 && Req_2)
                        {
                            delayTime++;
                            // delayTime is not zeroed on this transition; step 8 never reads it,
                            // and its own transition resets it.
                            if(delayTime > 20)
                            {
                                AlertAni.Play("ShowAlert");
                                TeachAlert.sprite = TeachSprite[7];
                                ArrowAni[3].gameObject.SetActive(true);
                                ArrowAni[3].Play("Point_4");
                                GC.playSave.GetProp(1, 1);
                                TeachStep = 8;
                                GC.ifPlay = false;
                                btn_Justin.interactable = true;
                            }                            
                        }
                    }
                    break;
                case 8:
                    if(GC.ifSetJustin)
                    {
                        AlertAni.Play("ShowAlert");
                        TeachAlert.sprite = TeachSprite[8];
                        ArrowAni[3].gameObject.SetActive(false);
                        TeachStep = 9;
                        delayTime = 0;
                    }
                    break;
                case 9:
                    // Waits for GC.ifSetJustin to go false again after step 8 saw it true, then
                    // counts 21 frames while it stays false. If it turns true in between, the
                    // count pauses but is not cleared.
                    if(!GC.ifSetJustin)
                    {
                        delayTime++;
                        if (delayTime > 20)
                        {
                            AlertAni.Play("ShowAlert");
                            TeachAlert.sprite = TeachSprite[9];
                            ArrowAni[4].gameObject.SetActive(true);
                            ArrowAni[4].Play("Point_5");
                            GC.playSave.GetProp(2, 1);
                            btn_Plane.interactable = true;
                            TeachStep = 10;
                            delayTime = 0;
                        }                        
                    }
                    break;
                case 10:
                    // Counts frames while GC.Airplane.ifEnable is true, and like step 9 pauses
                    // rather than resets if it goes false. The switch to the last arrow leaves
                    // delayTime as is, and step 11 never reads it.
                    if (GC.Airplane.ifEnable)
                    {
                        delayTime++;
                        if (delayTime > 20)
                        {
                            AlertAni.Play("ShowAlert");
                            TeachAlert.sprite = TeachSprite[10];
                            ArrowAni[4].gameObject.SetActive(false);
                            ArrowAni[5].gameObject.SetActive(true);
                            ArrowAni[5].Play("Point_6");
                            TeachStep = 11;
                        }
                    }
                        break;
                case 11:
                    // Any touch in progress or a left mouse click this frame ends the tutorial.
                    // GC.GameResult.StartTime takes the current Time.time, ifTeach is cleared, and
                    // this GameObject is deactivated so Update stops running.
                    if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                    {
                        GC.ifPlay = true;
                        GC.GameResult.StartTime = Time.time;
                        ifTeach = false;
                        gameObject.SetActive(false);
                    }
                    break;
            }
        }
    }
}
