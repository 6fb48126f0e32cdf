using UnityEngine;
using System.Linq;
using System.Globalization;

/// <summary>
/// Builds one level's props and spawn boxes from a single CSV cell, parenting them under that
/// level's child of propHolder or mSpawnHolder.
/// </summary>
public class LevelPropCsvPullHandler : MonoBehaviour {
	public GameObject propHolder;						// For the prop gameobjects in the hierarchy
	public GameObject mSpawnHolder;						// For the spawn gameobject in the hierarchy
	public bool mSpawnsSpawned = false;					// Bool to check if the spawnBoxes have been so an animation can be called on level

	public string propData = string.Empty;				// All of the information for the prop transforms pulled from the Level_CSV : Row 43
	//*************** PROP GAMEOBJECTS **************************
	public GameObject iceBlockSpawns;
	public GameObject metalBlock;
	public GameObject blocker;
	public GameObject brickSmallTile;
	public GameObject brickSmallShadow;
	public GameObject brickLargeTile;
	public GameObject brickLargeShadow;
	public GameObject fenceSmall;
	public GameObject fenceLarge;
	public GameObject woodBlock;
	public GameObject iceBlockEmpty;
	public GameObject glassWallSmall;
	public GameObject glassWallLarge;
	public GameObject stoneSmall;
	public GameObject stoneLarge;

	//***************** SPAWN GAMEOBJECTS **********************
	public GameObject spawnBoxAnything;
	public GameObject spawnBoxReg;
	public GameObject spawnBoxFire;
	public GameObject spawnBoxZap;
	public GameObject spawnBoxPush;
	public GameObject spawnBoxPull;
	public GameObject spawnBoxMulti;
	public GameObject spawnBoxMini;

   

	public string[] test;								// splitCsv string

	private bool isInt = false;							// Bool's that will be used for parsing strings to ints
	private bool isFloat = false;
	private int tempInt = 0;
	private float tempFloat = 0;
	public int level;                                   // Can be set on the game object for testing at 0


	/// <summary>
	/// Spawns props in the level based on the level passed in. This is when the level progress it either complete and next level is set or starting level up to 100.
	/// </summary>
	/// <param name="levelNum">Current Level</param>
	public void SpawnProps(int levelNum)
	{
		// The whole CSV is parsed again on every call; index 42 is the 43rd entry, matching the
		// Row 43 noted on propData.
		string[,] grid = DownloadNImport.ParseCSV(Management.instance.GetLevelManager().csvFile.text);

		//FOR PROP PULLS (Proper Block type and transform values)
		propData = grid[42, levelNum];

        // Cleared first so that if a parse throws partway through, the flag stays false and the
        // level animation is not started.
        mSpawnsSpawned = false;

		//Split the string down so we can instantiate and assign the object properly
		string[] splitCSVFile = CSVReader.SplitCsvLine(propData);
        this.test = splitCSVFile;
        // Each record is a name followed by x, y, rotX, rotY, rotZ. For example
        // "MetalBlock,1.5,-2,0,0,90" gives localPosition (1.5, -2, 0) and euler angles (0, 0, 90).
        // A record cut short throws IndexOutOfRange.
        for (int j = 0; j < splitCSVFile.Length; j++) {
			//Make sure the value is not a number before we spend time instantiating and assinging an object
			isInt = int.TryParse(splitCSVFile [j], out tempInt);
			isFloat = float.TryParse(splitCSVFile [j], out tempFloat);
			if (!isInt && !isFloat) {

				//===================== Prop Data From CSV =========================
				if (splitCSVFile [j] == "IceBlockSpawns") {		// Handle the Ice_Block_Spawns Props
					GameObject temp = FindPrefab (splitCSVFile [j]);

					GameObject tempBlock = Instantiate (temp, Vector3.zero, Quaternion.identity);
					// propHolder needs more than levelNum children or GetChild throws; with false,
					// the values set next are local to that level child.
					tempBlock.transform.SetParent(propHolder.transform.GetChild(levelNum).transform,false);
					// The CSV holds no z, so props always sit at z 0.
					tempBlock.transform.localPosition = new Vector3 (float.Parse(splitCSVFile[j + 1], CultureInfo.InvariantCulture), float.Parse(splitCSVFile[j + 2], CultureInfo.InvariantCulture), 0.0f);
					tempBlock.transform.localEulerAngles = new Vector3(float.Parse (splitCSVFile[j + 3], CultureInfo.InvariantCulture), float.Parse (splitCSVFile[j + 4], CultureInfo.InvariantCulture), float.Parse(splitCSVFile[j + 5], CultureInfo.InvariantCulture));
					// IceBlockSpawns carries two extra fields, a count and a type string. The type
					// string is non-numeric, so the loop also reads it as a name. It must never
					// match a prop or spawn name, or an extra object is created from it.
					tempBlock.GetComponent<IceBlockSpawnsBehavior> ().numberOfPopplings = int.Parse(splitCSVFile [j + 6]);
					tempBlock.GetComponent<IceBlockSpawnsBehavior> ().ApplyCSVType (splitCSVFile [j + 7]);

				} else if (!IsItASpawn(splitCSVFile[j]) && FindPrefab (splitCSVFile [j]) != null) {		// Handle Basic Props Like Ice Blocks and Bricks
					GameObject temp = FindPrefab (splitCSVFile [j]);

					GameObject tempBlock = Instantiate (temp, Vector3.zero, Quaternion.identity);
					tempBlock.transform.SetParent(propHolder.transform.GetChild(levelNum).transform,false);
					tempBlock.transform.localPosition = new Vector3 (float.Parse(splitCSVFile[j + 1], CultureInfo.InvariantCulture), float.Parse(splitCSVFile[j + 2], CultureInfo.InvariantCulture), 0.0f);
					tempBlock.transform.localEulerAngles = new Vector3(float.Parse (splitCSVFile[j + 3], CultureInfo.InvariantCulture), float.Parse (splitCSVFile[j + 4], CultureInfo.InvariantCulture), float.Parse(splitCSVFile[j + 5], CultureInfo.InvariantCulture));
				}



				//HANDLE SPAWN BOXES
				 if (IsItASpawn (splitCSVFile [j])) {		// Handle Basic Spawns (Anything, Reg, Fire, Zap, etc.)

					// Both spawn branches parent under mSpawnHolder's level child, so it needs
					// more than levelNum children as well.
					if (splitCSVFile [j] != "SpawnBoxAnything") {
						GameObject temp = FindPrefab (splitCSVFile [j]);

						GameObject tempBlock = Instantiate (temp, Vector3.zero, Quaternion.identity);
						tempBlock.transform.SetParent (mSpawnHolder.transform.GetChild(levelNum).transform, false);
						tempBlock.transform.localPosition = new Vector3 (float.Parse (splitCSVFile [j + 1], CultureInfo.InvariantCulture), float.Parse (splitCSVFile [j + 2], CultureInfo.InvariantCulture), 0.0f);
						tempBlock.transform.localEulerAngles = new Vector3 (float.Parse (splitCSVFile [j + 3], CultureInfo.InvariantCulture), float.Parse (splitCSVFile [j + 4], CultureInfo.InvariantCulture), float.Parse (splitCSVFile [j + 5], CultureInfo.InvariantCulture));
					}
                    else if (splitCSVFile[j] == "SpawnBoxAnything")
                    {
                        GameObject temp = FindPrefab(splitCSVFile[j]);

                        GameObject tempBlock = Instantiate(temp, Vector3.zero, Quaternion.identity);
                        tempBlock.transform.SetParent(mSpawnHolder.transform.GetChild(levelNum).transform, false);
                        tempBlock.transform.localPosition = new Vector3(float.Parse(splitCSVFile[j + 1], CultureInfo.InvariantCulture), float.Parse(splitCSVFile[j + 2], CultureInfo.InvariantCulture), 0.0f);
                        tempBlock.transform.localEulerAngles = new Vector3(float.Parse(splitCSVFile[j + 3], CultureInfo.InvariantCulture), float.Parse(splitCSVFile[j + 4], CultureInfo.InvariantCulture), float.Parse(splitCSVFile[j + 5], CultureInfo.InvariantCulture));
						// SpawnBoxAnything adds width and height at j+6 and j+7, so its prefab
						// must carry a RectTransform.
						tempBlock.GetComponent<RectTransform> ().sizeDelta = new Vector2(float.Parse(splitCSVFile[j + 6], CultureInfo.InvariantCulture), float.Parse(splitCSVFile[j + 7], CultureInfo.InvariantCulture));
                    }
				}
			} else {
				continue;
			}

		} //End For Loop  *All Level Prop Items for Level have Been Set*

		//Set this flag to true so the level can proceed with the animation when loaded
		mSpawnsSpawned = true;
	}

	/// <summary>
	/// Checks if the prop is a spawn box or an actual prop.
	/// </summary>
	/// <returns><c>true</c>, if it is a spawn <c>false</c> if it is a prop.</returns>
	/// <param name="prefab">String taken from the csv file.</param>
	bool IsItASpawn (string prefab)
	{
		// Keep this list in step with the spawn cases in FindPrefab. A name listed here with no
		// case there reaches Instantiate with null.
		if (prefab == "SpawnBoxAnything" || prefab == "SpawnBoxReg" || prefab == "SpawnBoxFire" || prefab == "SpawnBoxZap" || prefab == "SpawnBoxPush" || prefab == "SpawnBoxPull" || prefab == "SpawnBoxMulti" || prefab == "SpawnBoxMini") {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Returns the correct prefab to instantiate on a level.
	/// </summary>
	/// <returns>Prefab prop gameobject.</returns>
	/// <param name="name">String taken from the csv file.</param>
	GameObject FindPrefab(string name)
	{
		// CSV names are matched case-sensitively. A case whose field is unassigned in the
		// inspector also returns null.
		switch(name)		// NONSPAWNPROPS
		{
		case "IceBlockSpawns":
			return iceBlockSpawns;
		case "MetalBlock":
			return metalBlock;
		case "Blocker":
			return blocker;
		case "BrickSmallTile":
			return brickSmallTile;
		case "BrickSmallShadow":
			return brickSmallShadow;
		case "BrickLargeTile":
			return brickLargeTile;
		case "BrickLargeShadow":
			return brickLargeShadow;
		case "FenceSmall":
			return fenceSmall;
		case "FenceLarge":
			return fenceLarge;
		case "WoodBlock":
			return woodBlock;
		case "IceBlockEmpty":
			return iceBlockEmpty;
		case "GlassWallSmall":
			return glassWallSmall;
		case "GlassWallLarge":
			return glassWallLarge;
		case "StoneSmall":
			return stoneSmall;
		case "StoneLarge":
			return stoneLarge;
		case "SpawnBoxAnything":
			return spawnBoxAnything;
		case "SpawnBoxReg":
			return spawnBoxReg;
		case "SpawnBoxFire":
			return spawnBoxFire;
		case "SpawnBoxZap":
			return spawnBoxZap;
		case "SpawnBoxPush":
			return spawnBoxPush;
		case "SpawnBoxPull":
			return spawnBoxPull;
		case "SpawnBoxMulti":
			return spawnBoxMulti;
		case "SpawnBoxMini":
			return spawnBoxMini;
		default:
			Debug.Log ("No Prop to return!");
			return null;
		}
    }
}
