/*
 * Picks an object from SubObjects by exact name and places an active clone of it at a given
 * position.
 */
using UnityEngine;

public class Substance : MonoBehaviour 
{
	public GameObject[] SubObjects;
	
	
	private GameObject CurrObj;
	
	

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	
	/// <summary>
	/// An unmatched name leaves CurrObj as it was.
	/// </summary>
	public void GetObject(string objName)
	{
		for(int i = 0;i<SubObjects.Length;i++)
		{
			if(objName.Equals(SubObjects[i].name))
			{
				CurrObj = SubObjects[i];
				return;
			}
		}
	}
	
	public void PlaceObj(string objName,Vector3 pos)
	{
		if(objName.Equals(CurrObj)){}
		else
		{
			GetObject(objName);
		}
		// The clone keeps its own rotation and scale; only its position is set.
		GameObject cloneObj = Instantiate(CurrObj) as GameObject;
		cloneObj.transform.position = pos;
		cloneObj.SetActive(true);
	}
}
