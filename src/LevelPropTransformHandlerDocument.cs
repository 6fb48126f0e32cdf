using UnityEngine;
using System.IO;
using System.Xml;

public partial class LevelPropTransformHandler
{
    /// <summary>
    /// Builds the level's prop string (the form the prop spawners read: props, animated prop groups, then spawn boxes),
    /// puts it in the grid at the level's prop cell and writes it to the document if told to (Unused in game).
    /// </summary>
    /// <param name="numberOfProps">Number of props under the level's prop holder.</param>
    /// <param name="numberOfSpawns">Number of spawn boxes under the level's spawn holder.</param>
    /// <param name="writeToXml"> Write the data to the .xml doc. </param>
    void PopulateArraysandWritetoDocument(int numberOfProps, int numberOfSpawns, bool writeToXml)
    {
        mTempString = string.Empty;

        int propIndex = 0;                                   // Index into the lists of the props that are not animated
        for (int i = 0; i < numberOfProps; i++)
        {
            if (mLevelProps[i].tag == "PropAnimation")
            {
                // mPropStrings holds "name,index" of the PropAnimationData for animated props
                int animationIndex = int.Parse(mPropStrings[i].Substring(mPropStrings[i].LastIndexOf(',') + 1));
                AddToTempString(PrefabData(mPropAnimation[animationIndex]).ToString());
            }
            else
            {
                string propDataAsString = PrefabName(mPropStrings[i]) + "," + mPropTransform[propIndex].ToString() + "," + mPropRotation[propIndex].ToString();
                if (PrefabName(mPropStrings[i]) == "IceBlockSpawns")
                {
                    propDataAsString += "," + mLevelProps[i].GetComponent<IceBlockSpawnsBehavior>().numberOfPopplings.ToString() + "," + mLevelProps[i].GetComponent<IceBlockSpawnsBehavior>().ReturnTypeForCSV();
                }
                AddToTempString(propDataAsString);
                propIndex++;
            }
        }

        for (int i = 0; i < numberOfSpawns; i++)
        {
            string spawnDataAsString = PrefabName(mSpawnStrings[i]) + "," + mSpawnTransform[i].ToString() + "," + mSpawnRotation[i].ToString();
            if (PrefabName(mSpawnStrings[i]) == "SpawnBoxAnything")
            {
                // only SpawnBoxAnything has a size, the box's own (a spawned one is a "(Clone)", not in mSpawnSizes)
                spawnDataAsString += "," + mLevelSpawns[i].GetComponent<RectTransform>().sizeDelta.ToString();
            }
            AddToTempString(spawnDataAsString);
        }

        // "0" is a level without props
        if (mTempString == string.Empty)
        {
            mTempString = "0";
        }

        // Level_CSV : Row 43 holds the props
        if (levelPropData != null)
        {
            grid = DownloadNImport.ParseCSV(levelPropData.text);
        }
        grid[42, gameLevel] = mTempString;

        if (writeToXml)
        {
            WriteToDocument();
        }
    }

    // Spawned props are named "<prefab>(Clone)", the spawners look up the prefab name
    string PrefabName(string propName)
    {
        return propName.Replace("(Clone)", string.Empty);
    }

    // The group's own pfx (tag "PropAnimationPfx") belong to its prefab, they are not props of the level
    PropAnimationData PrefabData(PropAnimationData data)
    {
        data.Name = PrefabName(data.Name);
        for (int i = data.mProps.Count - 1; i >= 0; i--)
        {
            if (data.mProps[i].tag == "PropAnimationPfx")
            {
                data.mPropTransform.RemoveAt(i);
                data.mPropRotation.RemoveAt(i);
                data.mPropStrings.RemoveAt(i);
                data.mProps.RemoveAt(i);
            }
            else
            {
                data.mPropStrings[i] = PrefabName(data.mPropStrings[i]);
            }
        }
        return data;
    }

    void AddToTempString(string propDataAsString)
    {
        propDataAsString = propDataAsString.Replace("(", string.Empty);
        propDataAsString = propDataAsString.Replace(")", string.Empty);
        propDataAsString = propDataAsString.Replace(" ", string.Empty);

        if (mTempString != string.Empty)
        {
            mTempString += ",";
        }
        mTempString += propDataAsString;
    }

    /// <summary>
    /// Writes the level's prop string to the xml doc in mPersonalFileLocation, under the level's tag.
    /// </summary>
    void WriteToDocument()
    {
        OutputXMLLocation = Path.Combine(mPersonalFileLocation, outPutXml.name + ".xml");

        XmlDocument doc = new XmlDocument();
        if (File.Exists(OutputXMLLocation))
        {
            doc.Load(OutputXMLLocation);
        }
        else
        {
            doc.AppendChild(doc.CreateElement("Levels"));
        }

        XmlElement levelNode = (XmlElement)doc.DocumentElement.SelectSingleNode("Level[@number='" + gameLevel + "']");
        if (levelNode == null)
        {
            levelNode = doc.CreateElement("Level");
            levelNode.SetAttribute("number", gameLevel.ToString());
            doc.DocumentElement.AppendChild(levelNode);
        }

        // Replace the level's prop tag unless we are appending
        if (!AppendProp)
        {
            XmlNodeList oldProps = levelNode.SelectNodes("Props");
            for (int i = oldProps.Count - 1; i >= 0; i--)
            {
                levelNode.RemoveChild(oldProps[i]);
            }
        }

        XmlElement propsNode = doc.CreateElement("Props");
        propsNode.InnerText = mTempString;
        levelNode.AppendChild(propsNode);

        doc.Save(OutputXMLLocation);
        Debug.Log("Level " + gameLevel + " props written to " + OutputXMLLocation);
    }
}
