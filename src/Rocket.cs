/*
 * Holds a rocket's aim cursor, damage, launch and blast audio, rock transform, blast effect and
 * state flags.
 */
using UnityEngine;

public class Rocket : MonoBehaviour {

    public Transform AimCursor;
	
    public int Damage;
    
    public AudioSource RocketAudio;
    
    public AudioSource BombAudio;
    
    public Transform Rock;
    
    public ParticleSystem BombEffect;
    
    public bool ifReady;
    
    public bool ifLaunching;
    
    public bool ifBomb;
}
