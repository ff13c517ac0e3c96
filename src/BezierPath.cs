/*
 * Moves this object along a Bezier curve built from the four points in PosList, one step per frame
 * over 230 frames, then passes control back to Role and the camera.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BezierPath : MonoBehaviour {
    public Transform begin;
    public Transform con_1;
    public Transform con_2;
    public Transform end;
    public ArrayList PosList;
    public Player Role;
    public GameUI gameUI;
    public SmoothFollow smoothCam;

    Bezier bezier;
    LineRenderer LR;
    int posIndex;
    public bool ifMove;
    Vector3 nextPos;

    public void StartMove() {
        ifMove = true;
        posIndex = 0;
        // PosList must hold at least four Vector3 entries before StartMove runs.
        bezier = new Bezier((Vector3)PosList[0], (Vector3)PosList[1], (Vector3)PosList[2], (Vector3)PosList[3]);
        nextPos = bezier.GetPointAtTime(posIndex/230.0f);
        this.transform.position = nextPos;
    }
	
	// Update is called once per frame
	void Update () {
        if (ifMove == true) {
            // Index 115 samples time 0.5; the object always lags one sample behind the point it
            // faces.
            if (posIndex < 230) {
                this.transform.position = nextPos;
                posIndex ++;
                nextPos = bezier.GetPointAtTime(posIndex/230.0f);
                this.transform.LookAt(nextPos);
            }
            else {
                // The camera is retargeted to Role and this object is hidden, so Update stops.
                ifMove = false;
                Role.PathCamArrive();
                gameUI.ifPlay = true;
                smoothCam.target = Role.transform;
                this.transform.gameObject.SetActive(false);
            }
        }
	}
}
