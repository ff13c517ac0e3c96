/*
 * Saves and loads level layouts as text. SaveToFile walks the direct children of eleven Sort
 * groups and writes each group under a one-letter tag line, with one line per child:
 * name#x,y,z#rotx,roty,rotz#scalex,scaley,scalez. ReadFile loads a map resource and switches group
 * at each tag line. Each data line then either adds a position (spawn, award and camera-path
 * groups) or clones the group's matching original child at the stored transform. For the first
 * eight groups, the original children are listed before reading and destroyed afterwards, so only
 * clones remain.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;

public class SaveReadFile : MonoBehaviour
{	
	public Sort GroundSort;
	public Sort HouseSort;
	public Sort RoadSort;
	public Sort TrafficSort;
	public Sort CarSort;
	public Sort PlantSort;
	public Sort ObjSort;
	public Sort WallSort;
	public Sort BornSort;
	public Sort AwardSort;
	public Sort LineSort;
	
	/// <summary>
	/// Set by GetReadKind at each tag line, together with currReadKind, and used by ExplainStr for
	/// every line that follows.
	/// </summary>
	private Sort currSort;
	private FileInfo textFile;
	private StringBuilder buildStr;
	private StreamWriter textWriter;
	
	public int mapNum;
	private int currReadKind;
	private string tempDataStr;
	
	public GameData gameData;
	public BezierPath pathCam;
	
	public void SaveToFile()
	{
		// Writes to a fixed drive path named after mapNum, and CreateText overwrites any existing
		// file. ReadFile reads from Resources, not from this path.
		textFile = new FileInfo("D://"+mapNum+".txt");          //用新建的记事本来创建TXT文件  
		textWriter = textFile.CreateText();           
		buildStr = new StringBuilder();
		
		buildStr.AppendLine("G");
		SearchChild(GroundSort.transform);
		buildStr.AppendLine("H");
		SearchChild(HouseSort.transform);
		buildStr.AppendLine("R");
		SearchChild(RoadSort.transform);
		buildStr.AppendLine("T");
		SearchChild(TrafficSort.transform);
		buildStr.AppendLine("C");
		SearchChild(CarSort.transform);
		buildStr.AppendLine("P");
		SearchChild(PlantSort.transform);
		buildStr.AppendLine("O");
		SearchChild(ObjSort.transform);
		buildStr.AppendLine("W");
		SearchChild(WallSort.transform);
		buildStr.AppendLine("B");
		SearchChild(BornSort.transform);
		buildStr.AppendLine("A");
		SearchChild(AwardSort.transform);
		buildStr.AppendLine("L");
		SearchChild(LineSort.transform);
		
		textWriter.Write(buildStr.ToString());        
		textWriter.Close();   	
	}
	
	/// <summary>
	/// Only direct children with z above -60 are written. A name ending in 'A' is kept whole;
	/// otherwise it is cut after its first 'A', so "HouseA (3)" becomes "HouseA", and a name with
	/// no 'A' becomes empty.
	/// </summary>
	private void SearchChild(Transform currObj)
	{
		foreach(Transform child in currObj.transform)
		{
		    if(child.position.z > -60)
		    {	
		    	if(child.gameObject.name[child.gameObject.name.Length-1] == 'A')
		    	{	
		    		buildStr.Append(child.gameObject.name + '#');	
		    	}
		    	else
		    	{
		    		buildStr.Append(child.gameObject.name.Substring(0,child.gameObject.name.IndexOf('A')+1) + '#');	
		    	}			
				// Numbers are written with a decimal point whatever the culture, as ReadFile reads them.
				buildStr.Append(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}#", child.position.x, child.position.y, child.position.z));
				// Euler angles in degrees, which ReadFile turns back into a rotation through
				// Quaternion.Euler.
				buildStr.Append(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}#", child.eulerAngles.x, child.eulerAngles.y, child.eulerAngles.z));
				buildStr.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", child.localScale.x, child.localScale.y, child.localScale.z));	
		   	}        	
		}
	}
	
	private int splitIndex;
	private string tempName;
	private Vector3 tempPos;
	private Vector3 tempRot;
	private Vector3 tempScale;
	/// <summary>
	/// Each group's children must be listed before any clone is parented, or the clones would count
	/// as originals. Born, Award and Line are never listed or destroyed. The position lists are
	/// replaced so earlier loads do not pile up.
	/// </summary>
	public void ReadFile(int levelNum)
	{
		GroundSort.GetOriginalChildArray();
		HouseSort.GetOriginalChildArray();
		RoadSort.GetOriginalChildArray();
		TrafficSort.GetOriginalChildArray();
		CarSort.GetOriginalChildArray();
		PlantSort.GetOriginalChildArray();
		ObjSort.GetOriginalChildArray();
		WallSort.GetOriginalChildArray();
		
		gameData.BornPosList = new ArrayList();
		gameData.AwardPosList = new ArrayList();
		pathCam.PosList = new ArrayList();
		
		// Levels cycle through 8 maps: level 0 uses map 1, level 8 uses map 1 again, and level 13
		// uses map 6.
		mapNum = levelNum%8 + 1;
		TextAsset binAsset = Resources.Load("Map/"+mapNum) as TextAsset; 
        StringReader textReader = new StringReader(binAsset.text);
        // Peek returns -1 at the end of the text, which ends the loop.
        while(textReader.Peek() > 0)
        {
        	tempDataStr = textReader.ReadLine();
            // Any one-character line is a tag. An unknown tag sets the kind to 0 and leaves
            // currSort unchanged.
            if(tempDataStr.Length==1)
            {	
            	currReadKind = GetReadKind();           	
            }
            else
            {
            	ExplainStr();
            }        	
        }
        DeleteOriginalObj();
	}      
	
	
	/// <summary>
	/// Kinds 9 to 11 are position-only groups. Kinds 1 to 8 clone objects.
	/// </summary>
	private int GetReadKind()
	{
		switch(tempDataStr)
		{
		case "G":
			currSort = GroundSort;
			return 1;			
		case "H":
			currSort = HouseSort;
			return 2;		
		case "R":
			currSort = RoadSort;
			return 3;			
		case "T":
			currSort = TrafficSort;
			return 4;			
		case "C":
			currSort = CarSort;
			return 5;			
		case "P":
			currSort = PlantSort;
			return 6;			
		case "O":
			currSort = ObjSort;
			return 7;			
		case "W":
			currSort = WallSort;
			return 8;			
		case "B":
			currSort = BornSort;
			return 9;
		case "A":
			currSort = AwardSort;
			return 10;
		case "L":
			currSort = LineSort;
			return 11;	
		}
		return 0;
	}
	
	/// <summary>
	/// Peels fields off the front of tempDataStr with IndexOf and Substring. For example,
	/// "TreeA#1.5,0,2#0,90,0#1,1,1" gives name TreeA, position (1.5,0,2), rotation (0,90,0) and
	/// scale (1,1,1). A missing separator makes IndexOf return -1, and Substring then throws.
	/// </summary>
	private void ExplainStr()
	{
		splitIndex = tempDataStr.IndexOf('#');
		tempName = tempDataStr.Substring(0,splitIndex);
		tempDataStr = tempDataStr.Substring(splitIndex+1);
		splitIndex = tempDataStr.IndexOf(',');
		tempPos.x = float.Parse(tempDataStr.Substring(0,splitIndex), CultureInfo.InvariantCulture);
		tempDataStr = tempDataStr.Substring(splitIndex+1);
		splitIndex = tempDataStr.IndexOf(',');
		tempPos.y = float.Parse(tempDataStr.Substring(0,splitIndex), CultureInfo.InvariantCulture);
		tempDataStr = tempDataStr.Substring(splitIndex+1);
		splitIndex = tempDataStr.IndexOf('#');
		tempPos.z = float.Parse(tempDataStr.Substring(0,splitIndex), CultureInfo.InvariantCulture);
		tempDataStr = tempDataStr.Substring(splitIndex+1);

		splitIndex = tempDataStr.IndexOf(',');
		tempRot.x = float.Parse(tempDataStr.Substring(0,splitIndex), CultureInfo.InvariantCulture);
		tempDataStr = tempDataStr.Substring(splitIndex+1);
		splitIndex = tempDataStr.IndexOf(',');
		tempRot.y = float.Parse(tempDataStr.Substring(0,splitIndex), CultureInfo.InvariantCulture);
		tempDataStr = tempDataStr.Substring(splitIndex+1);
		splitIndex = tempDataStr.IndexOf('#');
		tempRot.z = float.Parse(tempDataStr.Substring(0,splitIndex), CultureInfo.InvariantCulture);
		tempDataStr = tempDataStr.Substring(splitIndex+1);
		
		splitIndex = tempDataStr.IndexOf(',');
		tempScale.x = float.Parse(tempDataStr.Substring(0,splitIndex), CultureInfo.InvariantCulture);
		tempDataStr = tempDataStr.Substring(splitIndex+1);
		splitIndex = tempDataStr.IndexOf(',');
		tempScale.y = float.Parse(tempDataStr.Substring(0,splitIndex), CultureInfo.InvariantCulture);
		tempDataStr = tempDataStr.Substring(splitIndex+1);
		tempScale.z = float.Parse(tempDataStr, CultureInfo.InvariantCulture);
				
        if(currReadKind == 9)
        {
        	gameData.BornPosList.Add(tempPos);
        }        
        else if(currReadKind == 10)
        {
        	gameData.AwardPosList.Add(tempPos);
        }
        else if(currReadKind == 11)
        {
        	pathCam.PosList.Add(tempPos);
        }
        else
        {
        	// The list is searched only when the name changes, so runs of one object skip the
        	// search. If no child matches, CurrObj stays as before and that object is cloned.
        	if(! currSort.CurrObj.name.Equals(tempName))
			{			
				currSort.GetObjectFromList(tempName);	
			}
		    // The clone gets its world transform before it is parented, and it is switched on
		    // whatever state the original is in.
		    GameObject cloneObj = Instantiate(currSort.CurrObj) as GameObject;
		    cloneObj.transform.position = tempPos;	
		    cloneObj.transform.rotation = Quaternion.Euler(tempRot);	
		    cloneObj.transform.localScale = tempScale;	
		    cloneObj.transform.parent = currSort.transform;		    
			cloneObj.SetActive(true);	
        }
	}
	
	/// <summary>
	/// Destroys only the listed originals. Clones were never put into ChildArray, so they stay.
	/// </summary>
	private void DeleteOriginalObj()
	{
		GroundSort.DestroyAllOriginalObj();
		HouseSort.DestroyAllOriginalObj();
		RoadSort.DestroyAllOriginalObj();
		TrafficSort.DestroyAllOriginalObj();
		CarSort.DestroyAllOriginalObj();
		PlantSort.DestroyAllOriginalObj();
		ObjSort.DestroyAllOriginalObj();
		WallSort.DestroyAllOriginalObj();
	}
}
