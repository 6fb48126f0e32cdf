/*
 * Builds one level's props from a single CSV line. SpawnProps reads that level's line from the
 * level manager and walks its fields with a running index. It hands each name field to
 * SpawnPropObjects, which instantiates the matching prefab, reads that record's numeric fields and
 * returns the index just after them. FindPrefab maps names to the prefab fields or the
 * PropAnimations list. IsItASpawn decides which record layout applies. mSpawnsSpawned is false
 * while a level is being built and true once the walk ends.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Globalization;

public class PropSpawnHandler : MonoBehaviour
{

    public GameObject propHolder;
    public GameObject mSpawnHolder;
    /// <summary>
    /// Cleared at the start of SpawnProps and set again after the loop, so other code can poll it
    /// to know the props for the current level exist.
    /// </summary>
    public bool mSpawnsSpawned = false;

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
    public GameObject spawnBoxAnything;
    public GameObject spawnBoxReg;
    public GameObject spawnBoxFire;
    public GameObject spawnBoxZap;
    public GameObject spawnBoxPush;
    public GameObject spawnBoxPull;
    public GameObject spawnBoxMulti;
    public GameObject spawnBoxMini;
    /// <summary>
    /// Searched by object name for any record whose name starts with PropAnimation, so each entry's
    /// name must match the CSV text exactly.
    /// </summary>
    public List<GameObject> PropAnimations;
    /// <summary>
    /// Holds the split fields of the last line spawned. Being public, they show in the Inspector.
    /// </summary>
    public string[] test;
    private bool isInt;
    private bool isFloat;
    private int tempInt;
    private float tempFloat;
    /// <summary>
    /// These hold positions into the field array, not the parsed values. Both methods overwrite
    /// them for every record, so they carry nothing between records.
    /// </summary>
    private int xpos;
    private int ypos;
    private int xrot;
    private int yrot;
    private int zrot;
    private int propCount;
    private int noOfPop;
    private int csvType;
    private int animationSpeed;

    /// <summary>
    /// levelNum selects both the propData entry and the child of propHolder and mSpawnHolder with
    /// the same index, so those holders need one child per level in level order.
    /// </summary>
    public void SpawnProps(int levelNum)
    {
        mSpawnsSpawned = false;
        string tempPropData = Management.instance.GetLevelManager().propData[levelNum];
        string[] tempMultiString = CSVReader.SplitCsvLine(tempPropData);
        test = tempMultiString;
        // The for header does not advance i: every branch moves it past what it consumed, either
        // one skipped field or a whole record.
        for (int i = 0; i < tempMultiString.Length;)
        {
            // A level whose prop data is the literal "0" spawns nothing. The walk stops at once,
            // and mSpawnsSpawned is still set to true afterwards.
            if (Management.instance.GetLevelManager().propData[levelNum] != "0")
            {
                isInt = int.TryParse(tempMultiString[i], out tempInt);
                isFloat = float.TryParse(tempMultiString[i], out tempFloat);

                // Only a non-numeric field can start a record. A stray number found where a name
                // is expected is skipped one field at a time, so prop names must never parse as
                // numbers.
                if (!(  (isInt) || (isFloat) ) )
                {
                    string PropName = tempMultiString[i++];

                    if (PropName.StartsWith("PropAnimation"))
                    {
                        GameObject temp = FindPrefab(PropName);
                        GameObject spawned = Instantiate(temp, Vector3.zero, Quaternion.identity);
                        spawned.transform.SetParent(propHolder.transform.GetChild(levelNum).transform, false);
                        // Animation record layout is name, x, y, rotX, rotY, rotZ, speed,
                        // childCount, then childCount child records. For
                        // "PropAnimationA,1,2,0,0,45,1.5,2,..." the name sits at 0, the fields at
                        // 1 to 7, and i reaches 8 where the first child name begins.
                        xpos = i++;
                        ypos = i++;
                        xrot = i++;
                        yrot = i++;
                        zrot = i++;
                        animationSpeed = i++;
                        propCount = i++;
                        // InvariantCulture makes '.' the decimal separator whatever the device
                        // locale is. z is fixed at 0 because the CSV carries only x and y.
                        spawned.transform.localPosition = new Vector3(float.Parse(tempMultiString[xpos], CultureInfo.InvariantCulture), float.Parse(tempMultiString[ypos], CultureInfo.InvariantCulture), 0);
                        spawned.transform.localEulerAngles = new Vector3(float.Parse(tempMultiString[xrot], CultureInfo.InvariantCulture), float.Parse(tempMultiString[yrot], CultureInfo.InvariantCulture), float.Parse(tempMultiString[zrot], CultureInfo.InvariantCulture));

                        // Check to see if the other leaf prop has a rotation or a PropAnimationSpeedController attached to it.
                        if (spawned.name.Contains("Rotate"))
                        {
                            // An instantiated object is named after its prefab with "(Clone)"
                            // appended, so this test effectively matches on the prefab's name.
                            spawned.GetComponent<PropRotationBehavior>().SetSpeed(float.Parse(tempMultiString[animationSpeed], CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            spawned.GetComponent<PropAnimationSpeedController>().SetSpeed(float.Parse(tempMultiString[animationSpeed], CultureInfo.InvariantCulture));
                        }


                        int totalPops = int.Parse(tempMultiString[propCount]);

                        // Each child record is parented to the animated prop, not the level
                        // holder. Its position is local to that prop and moves with it, and this
                        // holds for spawn boxes too.
                        for (int u = 0; u < totalPops; u++)
                        {
                            string tempStringName = tempMultiString[i++];
                            i = SpawnPropObjects(tempStringName, i, tempMultiString, levelNum, spawned.transform);
                        }
                    }
                    else
                    {
                        // Spawn boxes at top level go under the level's child in mSpawnHolder.
                        // Every other prop goes under the level's child in propHolder.
                        if (PropName.StartsWith("SpawnBox"))
                        {
                            i = SpawnPropObjects(PropName, i, tempMultiString, levelNum, mSpawnHolder.transform.GetChild(levelNum));
                        }
                        else
                        {
                            i = SpawnPropObjects(PropName, i, tempMultiString, levelNum, propHolder.transform.GetChild(levelNum));
                        }
                    }
                }
                else
                {
                    i++;
                }
            }
            else
            {
                break;
            }
        }

        mSpawnsSpawned = true;

    }

    /// <summary>
    /// index points just past the name field on entry. The return value is the first field after
    /// this record, and callers must store it back into their loop index. Layouts after the name:
    /// plain props and most spawn boxes take x, y, rotX, rotY, rotZ (5 fields). IceBlockSpawns and
    /// SpawnBoxAnything each take 2 more. A name FindPrefab does not know yields null, and the
    /// Instantiate call then throws.
    /// </summary>
    public int SpawnPropObjects(string prefab, int index,string[] tempMultiString, int levelNum, Transform parent)
    {
        // Tested before IsItASpawn because this name is not in the spawn-box list. Otherwise it
        // would fall into the plain five-field branch and leave its two extra fields to be read as
        // stray tokens.
        if (prefab == "IceBlockSpawns")
        {
            GameObject temp = FindPrefab(prefab);
            GameObject spawned = Instantiate(temp, Vector3.zero, Quaternion.identity);
            // With worldPositionStays false, the local values set next are relative to the new
            // parent.
            spawned.transform.SetParent(parent, false);
            xpos = index++;
            ypos = index++;
            xrot = index++;
            yrot = index++;
            zrot = index++;
            noOfPop = index++;
            csvType = index++;
            spawned.transform.localPosition = new Vector3(float.Parse(tempMultiString[xpos], CultureInfo.InvariantCulture), float.Parse(tempMultiString[ypos], CultureInfo.InvariantCulture), 0);
            spawned.transform.localEulerAngles = new Vector3(float.Parse(tempMultiString[xrot], CultureInfo.InvariantCulture), float.Parse(tempMultiString[yrot], CultureInfo.InvariantCulture), float.Parse(tempMultiString[zrot], CultureInfo.InvariantCulture));
            // The sixth field is parsed as an int poppling count. The seventh is passed on as raw
            // text, so it may be non-numeric.
            spawned.GetComponent<IceBlockSpawnsBehavior>().numberOfPopplings = int.Parse(tempMultiString[noOfPop]);
            spawned.GetComponent<IceBlockSpawnsBehavior>().ApplyCSVType(tempMultiString[csvType]);
        }
        else if (!IsItASpawn(prefab))
        {

            GameObject temp = FindPrefab(prefab);
            GameObject spawned = Instantiate(temp, Vector3.zero, Quaternion.identity);
            spawned.transform.SetParent(parent, false);
            // Example: "MetalBlock,1.5,2,0,0,90" enters with index 1. It reads fields 1 to 5,
            // giving position (1.5, 2, 0) and a 90 degree z rotation, and returns 6.
            xpos = index++;
            ypos = index++;
            xrot = index++;
            yrot = index++;
            zrot = index++;
            spawned.transform.localPosition = new Vector3(float.Parse(tempMultiString[xpos], CultureInfo.InvariantCulture), float.Parse(tempMultiString[ypos], CultureInfo.InvariantCulture), 0);
            spawned.transform.localEulerAngles = new Vector3(float.Parse(tempMultiString[xrot], CultureInfo.InvariantCulture), float.Parse(tempMultiString[yrot], CultureInfo.InvariantCulture), float.Parse(tempMultiString[zrot], CultureInfo.InvariantCulture));
        }
        else if (IsItASpawn(prefab))
        {
            if (prefab != "SpawnBoxAnything")
            {
                GameObject temp = FindPrefab(prefab);
                GameObject spawned = Instantiate(temp, Vector3.zero, Quaternion.identity);
                spawned.transform.SetParent(parent, false);
                xpos = index++;
                ypos = index++;
                xrot = index++;
                yrot = index++;
                zrot = index++;
                spawned.transform.localPosition = new Vector3(float.Parse(tempMultiString[xpos], CultureInfo.InvariantCulture), float.Parse(tempMultiString[ypos], CultureInfo.InvariantCulture), 0);
                spawned.transform.localEulerAngles = new Vector3(float.Parse(tempMultiString[xrot], CultureInfo.InvariantCulture), float.Parse(tempMultiString[yrot], CultureInfo.InvariantCulture), float.Parse(tempMultiString[zrot], CultureInfo.InvariantCulture));
            }
            else if (prefab == "SpawnBoxAnything")
            {
                GameObject temp = FindPrefab(prefab);
                GameObject spawned = Instantiate(temp, Vector3.zero, Quaternion.identity);
                spawned.transform.SetParent(parent, false);
                xpos = index++;
                ypos = index++;
                xrot = index++;
                yrot = index++;
                zrot = index++;
                noOfPop = index++;
                csvType = index++;
                spawned.transform.localPosition = new Vector3(float.Parse(tempMultiString[xpos], CultureInfo.InvariantCulture), float.Parse(tempMultiString[ypos], CultureInfo.InvariantCulture), 0);
                spawned.transform.localEulerAngles = new Vector3(float.Parse(tempMultiString[xrot], CultureInfo.InvariantCulture), float.Parse(tempMultiString[yrot], CultureInfo.InvariantCulture), float.Parse(tempMultiString[zrot], CultureInfo.InvariantCulture));
                // For this box the two extra fields are width and height for the RectTransform's
                // sizeDelta, so its prefab must carry a RectTransform. noOfPop and csvType are
                // reused here only as positions.
                spawned.GetComponent<RectTransform>().sizeDelta = new Vector2(float.Parse(tempMultiString[noOfPop], CultureInfo.InvariantCulture), float.Parse(tempMultiString[csvType], CultureInfo.InvariantCulture));
            }
        }

        return index;
    }

    /// <summary>
    /// Exact-name test for the eight spawn-box names. It must stay in step with the IsASpawn cases
    /// in FindPrefab.
    /// </summary>
    bool IsItASpawn(string prefab)
    {
        if (prefab == "SpawnBoxAnything" || prefab == "SpawnBoxReg" || prefab == "SpawnBoxFire"
            || prefab == "SpawnBoxZap" || prefab == "SpawnBoxPush" || prefab == "SpawnBoxPull"
            || prefab == "SpawnBoxMulti" || prefab == "SpawnBoxMini")
        {
            return true;
        }
        return false;
    }

    private GameObject FindPrefab(string name)
    {
        if (name.StartsWith("PropAnimation"))
        {
            // List.Find returns the first prefab whose name matches, or null when none does.
            return PropAnimations.Find(item => item.name == name);
        }
        switch (name)
        {
            #region IceBlockSpawn
            case "IceBlockSpawns":
                return iceBlockSpawns;
            #endregion
            #region IsNotAnIceBlockSpawn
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
            #endregion
            #region IsASpawn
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
            #endregion
            // Unknown names log and return null rather than throwing here.
            default:
                Debug.Log("No Prop to return!");
                return null;
        }
    }


}
