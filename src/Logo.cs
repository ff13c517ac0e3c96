/*
 * Waits just over two seconds after Start, then loads the scene at build index 1.
 */
using UnityEngine;

public class Logo : MonoBehaviour {
    float startTime;
	void Start () {
        startTime = Time.time;
	}
	void Update () {
	    if (Time.time - startTime > 2){
            Application.LoadLevel(1);
        }
	}
}
