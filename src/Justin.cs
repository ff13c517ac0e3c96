using UnityEngine;

//Justin类 单枪 以及 双枪
public class Justin :MonoBehaviour {
    public GameObject JustinObj;        //单枪父物体
    public Transform RotBas;			//枪旋转点
	public Transform Gun;				//枪物体
	public Transform GunPoint;			//枪射出的点
	public int AttackAim;				//射击判断的标签
	public bool ifEnable;				//枪是否允许使用
	public int Damage;				//枪造成的伤害
	public int Bullet;				//枪发射的子弹数量
    public ParticleSystem FireEffect;   //发射子弹的特效
    public AudioSource JustinAudio;	//发射子弹的音效

    //设置枪射击判断时的两排射线数组数量
    public LineRenderer[] FireLine;      //射线数组 长度位12+6=18 分为两排
	public ParticleSystem[] HitEffect;	 //射击到障碍物时的特效
	public int FireLineIndex=0;				//当前正在画出的射线索引
}
