/*
 * Holds scene references and settings for a plane: gun points, follow camera, damage, bullets,
 * sounds, animation and fire effects, with no methods.
 */
using UnityEngine;

public class Plane : MonoBehaviour {

	public Transform gb;
	public Transform GunPoint_1,GunPoint_2;
	public Transform CheckPos_F;
	public SmoothFollow smoothFollow;
	public int AttackAim;

	public bool ifEnable;

	public int Damage;
	public int Bullet;

	//---------声音
	public AudioSource FlyAudio;
	public AudioSource FireAudio;

	//--------动画
	public Animation Ani;

	//--------粒子
	public ParticleSystem FireEffect_1;
	public ParticleSystem FireEffect_2;

	public LineRenderer[] FireLine;
	public ParticleSystem[] HitEffect;


	public int FireLineIndex;

}
