/*
 * Moves a camera in two modes. While ifMoveOrFollow is true, it flies straight toward a point
 * height units above the target, looking at it, and switches the mode off once it is within 1 unit
 * on all three axes. After that, it trails distance units behind the target, easing its yaw toward
 * the target's yaw and its height toward the target's height plus height.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	public bool ifMoveOrFollow;
	
	private float dis;
	public Transform target;
	private Vector3 targetPos;
	public float Speed;
	
    //除了第一次移动外 相机的距离及角度是保持不变的
    public float distance;
    public float height;
    public float heightDamping = 0.5F;
    public float rotationDamping = 0.3F;
    
    /// <summary>
    /// Velocity state that SmoothDampAngle and SmoothDamp carry from frame to frame.
    /// </summary>
    private float _RefRotation;
    private float _RefHigh;
	
	private float currentRotationAngle;
    private float currentHeight;
    private Quaternion currentRotation;
    
    void Update () 
    {	
    	if(ifMoveOrFollow)
    	{
    		targetPos = target.position;
    		targetPos.y += height;
	    	dis = transform.position.x - targetPos.x;
	    	if((dis > -1)&&(dis < 1))
	    	{
		    	dis = transform.position.z - targetPos.z;
		    	if((dis > -1)&&(dis < 1))
		    	{
			    	dis = transform.position.y - targetPos.y;
			    	if((dis > -1)&&(dis < 1))
			    	{
			    		ifMoveOrFollow = false;
			    		return;
			    	}
		   		}
		   	} 
    		// Speed is a distance per frame, since no frame time is applied.
    		transform.position = Vector3.MoveTowards(transform.position, targetPos, Speed);
	        transform.LookAt(target); 
    		return;
    	}
	
        currentRotationAngle = transform.eulerAngles.y;		//相机当前的Y轴角度
        currentHeight = transform.position.y;				//相机当前的高度

		//放松状态下的角度和现阶段角度进行一个平滑化插值
        currentRotationAngle = Mathf.SmoothDampAngle(currentRotationAngle, target.eulerAngles.y, ref _RefRotation, rotationDamping);    
        currentHeight = Mathf.SmoothDamp(currentHeight, target.position.y + height, ref _RefHigh, heightDamping);
             
        //将当前欧拉角度的值赋值给当前微调量（这边只用Y值）
        currentRotation.eulerAngles = new Vector3(0,currentRotationAngle,0);
        
        //重置位置为目标位置
        transform.position = target.position;
       
        // Only the smoothed yaw sets the offset, so the target's pitch and roll never move the
        // camera.
        transform.position -= currentRotation * Vector3.forward * distance;
       
        //位置重置
        transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
        transform.LookAt(target);    
    }
}
