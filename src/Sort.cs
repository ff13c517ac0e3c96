/*
 * Holds a group's original children as clone sources. GetOriginalChildArray snapshots them and
 * makes the first the current one, GetObjectFromList switches by exact name, and
 * DestroyAllOriginalObj destroys the snapshot.
 */
using UnityEngine;

public class Sort : MonoBehaviour
{
	public GameObject CurrObj;
	
	public Transform[] ChildArray;
	
	
	public void GetOriginalChildArray()
	{
		ChildArray = new Transform[transform.childCount];
		for(int index = 0;index<transform.childCount;index++)
		{
			ChildArray[index] = transform.GetChild(index);
		}
		// The group needs at least one child, or indexing element 0 throws.
		CurrObj = ChildArray[0].gameObject;
	}
	
	public void GetObjectFromList(string objName)
	{
		for(int index = 0;index<ChildArray.Length;index++)
		{
			if(objName.Equals(ChildArray[index].name))
			{
				CurrObj = ChildArray[index].gameObject;
				return;
			}
		}
	}
	
	public void DestroyAllOriginalObj()
	{
		for(int index = 0;index<ChildArray.Length;index++)
		{
			DestroyObject(ChildArray[index].gameObject);
		}
		// Cleared after destroying, so GetOriginalChildArray must run before this group is used
		// again.
		ChildArray = null;
	}
	
}
