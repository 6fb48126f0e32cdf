using UnityEngine;
using System.Collections.Generic;

public partial class LevelPropTransformHandler : MonoBehaviour {
	public List<Vector2> mPropTransform;		         // List of the transforms in the hierarchy 
	public List<Vector3> mPropRotation;				     // List of the rotations in the hierarchy
	public List<string> mPropStrings;			         // List for the name of the gameObjects in the hierarchy
    public List<PropAnimationData> mPropAnimation;       // Will hold the PropAnimationData

    // ***************SPAWN BOXES*********************
    public List<Vector2> mSpawnTransform;				 // List of the transforms in the hierarchy
	public List<Vector3> mSpawnRotation;			     // List of the rotations in the hierarchy
	public List<string> mSpawnStrings;				     // List for the name of the gameObjects in the hierachy
    public List<Vector2> mSpawnSizes;                    // List of the sizes of non standard spawn boxes

	public List<Transform> mLevelProps;			         // List of the gameObjects - Don't really need this anymore gameObjects could have been used.
	public List<Transform> mLevelSpawns;			     // List of the gameObjects - Don't really need this anymore gameObjects could have been used.

	public int gameLevel;							     // Level to populate the transforms lists from the current level.

	public GameObject mPropHolder;					     // The gameObject where all the transforms are being held in the hierarchy
	public GameObject mSpawnHolder;					     // The gameObject where all of the spawn Transforms are being held in the hierarchy

	public string mPersonalFileLocation;			     // The location of the file that the values will be written to.
	[HideInInspector]
	public string OutputXMLLocation;                     // The location of the file that the values will be written to.
	public TextAsset levelPropData;					     // Asset holding the level prop data
	public TextAsset outPutXml;						     // Xml for writing the props to docment

	public bool AppendProp = false;					     // Bool for Appending the propTag 

	private string mTempString = string.Empty;		     // A Temp String for storing the large strings for the .csv files.

	public string[,] grid = new string[0, 0];		     // Will pull all the data from the grid based on the index set in the game object board.

	private int numberofChildrenProps = 0;			     // To keep track of the number of objects in the prop holder
	private int numberofChildrenSpawns = 0;			     // To keep track of the number of objects in the spawn holder

    public LevelPropTransformHandler()
    {
        mPropTransform = new List<Vector2>();
        mPropRotation = new List<Vector3>();
        mPropStrings = new List<string>();              
        mPropAnimation = new List<PropAnimationData>();   // Will hold ProAnimationData

        mSpawnTransform = new List<Vector2>();
        mSpawnRotation = new List<Vector3>();
        mSpawnStrings = new List<string>();

        mSpawnSizes = new List<Vector2>();

        mLevelProps = new List<Transform>();            
        mLevelSpawns = new List<Transform>();
    }

	/// <summary>
	/// Populates the lists of transform properties and strings.  Can also write to the document if told to (Unused in game).
	/// </summary>
	/// <param name="writeToXml"> Write the data to the .xml doc <c>false</c> on default. </param>
	public void PopulateLists(bool writeToXml = false)
	{
		//Clear all the lists and then add to them
		mPropTransform.Clear();
		mPropRotation.Clear();
		mPropStrings.Clear();		
        
		mSpawnTransform.Clear();
		mSpawnRotation.Clear();
		mSpawnStrings.Clear();

        mSpawnSizes.Clear();

        numberofChildrenProps = PopulateList(gameLevel, mPropHolder);

        /*****************PROP BEHAVIOR DETECTION****************************/
        for (int i = 0; i < numberofChildrenProps; i++)
        {
            if (mLevelProps[i].tag == "PropAnimation")
            {
                string speedStr = "0";
                if ((mLevelProps[i].name).Contains("Rotate"))
                {
                    speedStr = mLevelProps[i].GetComponent<PropRotationBehavior>().speed.ToString();
                }
                else
                {
                    speedStr = mLevelProps[i].GetComponent<PropAnimationSpeedController>().Speed.ToString();
                }
                mPropStrings.Add(mLevelProps[i].ToString() + "," + mPropAnimation.Count);
                PropAnimationData data = new PropAnimationData(mLevelProps[i].name, speedStr, mLevelProps[i].GetComponent<RectTransform>().anchoredPosition, mLevelProps[i].GetComponent<RectTransform>().localEulerAngles);
              
                foreach (Transform prop in mLevelProps[i].transform)
                {
                    data.AddProp(prop);
                }  
                mPropAnimation.Add(data);
            }
            else
            {
                mPropTransform.Add(new Vector2(mLevelProps[i].GetComponent<RectTransform>().anchoredPosition.x, mLevelProps[i].GetComponent<RectTransform>().anchoredPosition.y));
                mPropRotation.Add(new Vector3(mLevelProps[i].GetComponent<RectTransform>().localEulerAngles.x, mLevelProps[i].GetComponent<RectTransform>().localEulerAngles.y, mLevelProps[i].GetComponent<RectTransform>().localEulerAngles.z));
                mPropStrings.Add(mLevelProps[i].name.ToString());
            }
        }
        /********************************************************************/
        numberofChildrenSpawns = PopulateList(gameLevel, mSpawnHolder);


        for (int i = 0; i < numberofChildrenSpawns; i++)
		{
            if (mLevelSpawns[i].name != "SpawnBoxAnything")
            {
                mSpawnTransform.Add(new Vector2(mLevelSpawns[i].GetComponent<RectTransform>().anchoredPosition.x, mLevelSpawns[i].GetComponent<RectTransform>().anchoredPosition.y));
                mSpawnRotation.Add(new Vector3(mLevelSpawns[i].GetComponent<RectTransform>().localEulerAngles.x, mLevelSpawns[i].GetComponent<RectTransform>().localEulerAngles.y, mLevelSpawns[i].GetComponent<RectTransform>().localEulerAngles.z));
                mSpawnStrings.Add(mLevelSpawns[i].name.ToString());
            }
            else if (mLevelSpawns[i].name == "SpawnBoxAnything")
            {
                mSpawnTransform.Add(new Vector2(mLevelSpawns[i].GetComponent<RectTransform>().anchoredPosition.x, mLevelSpawns[i].GetComponent<RectTransform>().anchoredPosition.y));
                mSpawnRotation.Add(new Vector3(mLevelSpawns[i].GetComponent<RectTransform>().localEulerAngles.x, mLevelSpawns[i].GetComponent<RectTransform>().localEulerAngles.y, mLevelSpawns[i].GetComponent<RectTransform>().localEulerAngles.z));
                mSpawnStrings.Add(mLevelSpawns[i].name.ToString());
                mSpawnSizes.Add(new Vector2(mLevelSpawns[i].GetComponent<RectTransform>().sizeDelta.x, mLevelSpawns[i].GetComponent<RectTransform>().sizeDelta.y));
            }
            
		}

        //Populate the grid with the props and spawns from above
		PopulateArraysandWritetoDocument(numberofChildrenProps, numberofChildrenSpawns, writeToXml);

	}

	/// <summary>
	/// Populates the list.
	/// </summary>
	/// <returns>The LevelProps and LevelSpawns Transform List depending or mLevelProps <c>true</c> or mLevelSpawns <c>false</c>.</returns>
	/// <param name="level">Current game level passed from the level progress file.</param>
	/// <param name="holder">Either the mPropHolder or mSpawnHolder gameobjects.</param>
	int PopulateList(int level, GameObject holder)		
	{
		int count = holder.transform.GetChild (level).childCount;		// The number of children under the gameObjects in the holders

		if (holder == mPropHolder) 
		{
			mLevelProps.Clear ();											// Clear this list for fresh inputs
			for (int i = 0; i < count; i++) 
			{
				mLevelProps.Add (holder.transform.GetChild (level).GetChild (i).transform);			// Add to the mLevelProps List
			}
		} 
		else if (holder == mSpawnHolder) 
		{
			mLevelSpawns.Clear ();											// Clear this list for fresh inputs
			for (int i = 0; i < count; i++) 
			{
				mLevelSpawns.Add (holder.transform.GetChild (level).GetChild (i).transform);		// Add to the mLevelSpawns List
			}
		}

		return count;
	}

    /********************PROP BEHAVIOR*************************/
    public class PropAnimationData
    {
        public List<Vector2> mPropTransform = new List<Vector2>();
        public List<Vector3> mPropRotation = new List<Vector3>();
        public List<string> mPropStrings = new List<string>();

        public List<Transform> mProps = new List<Transform>();

        public string Name;
        public string Speed;
        public Vector2 Position;
        public Vector3 Rotation;

        public PropAnimationData(string _name, string _speed, Vector2 _position, Vector3 _rotation)
        {
            Name = _name;
            Speed = _speed;
            Position = _position;
            Rotation = _rotation;
        }

        public void AddProp(Transform propTransform)
        {
            mPropTransform.Add(new Vector2(propTransform.GetComponent<RectTransform>().anchoredPosition.x, propTransform.GetComponent<RectTransform>().anchoredPosition.y));
            mPropRotation.Add(new Vector3(propTransform.GetComponent<RectTransform>().localEulerAngles.x, propTransform.GetComponent<RectTransform>().localEulerAngles.y, propTransform.GetComponent<RectTransform>().localEulerAngles.z));
            mPropStrings.Add(propTransform.name.ToString());
            mProps.Add(propTransform);
        }

        public string ToString()
        {
            string ret = Name + "," + Position.ToString() + "," + Rotation.ToString() + "," + Speed + "," + mPropTransform.Count;
            ret = ret.Replace("(", string.Empty);
            ret = ret.Replace(")", string.Empty);

            for (int i = 0; i < mPropTransform.Count; i++)
            {
                string propDataAsString = "," + mPropStrings[i] + "," + mPropTransform[i].ToString() + "," + mPropRotation[i].ToString();
                if(mPropStrings[i] == "IceBlockSpawns")
                {
                    propDataAsString += "," + mProps[i].GetComponent<IceBlockSpawnsBehavior>().numberOfPopplings.ToString() + "," + mProps[i].GetComponent<IceBlockSpawnsBehavior>().ReturnTypeForCSV();
                    
                }

                propDataAsString = propDataAsString.Replace("(", string.Empty);
                propDataAsString = propDataAsString.Replace(")", string.Empty);
                propDataAsString = propDataAsString.Replace(" ", string.Empty);

                ret += propDataAsString;
            }
            return ret;
        }
    }
}
