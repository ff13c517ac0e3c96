/*
 * Holds end-screen references and results: animation, win flag, award images, number texts, star
 * objects, timings, prop uses and stars.
 */
using UnityEngine;
using UnityEngine.UI;

public class Result : MonoBehaviour
{
    public Animation Ani;
    
    public bool ifWin;
    
    public Image Award_2;
    public Image Award_3;
    
    public Text Num_1;
    public Text Num_2;
    public Text Num_3;
    
    public GameObject Start_1;
    public GameObject Start_2;
    public GameObject Start_3;
    
    public float StartTime;
    public float PauseTime;
    public float GameTime;
    
    public int UsePropTimes;
    public int GameStar;
}
