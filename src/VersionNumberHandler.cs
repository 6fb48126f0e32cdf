/*
 * Reads a version string from a text file in streaming assets when the object wakes. It splits
 * that string at underscores into a version and a branch held in static fields, then asks the
 * linked scene loader to load. The static getters return empty strings until that coroutine has
 * finished.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class VersionNumberHandler : MonoBehaviour
{
    const string VERSION_FILE_NAME = "VersionSaver";
    const string FILE_EXTENSION = ".txt";

    private static string fileData;
    public bool isProduction;
    private static bool staticIsProduction;

    public LoadSceneScript loadSceneRef;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // Copied into a static so that the static GetFormatedVersion can read the inspector
        // setting.
        staticIsProduction = isProduction;
        StartCoroutine(PopulateVersionVariables());
    }

    IEnumerator PopulateVersionVariables()
    {
        string txtFilePath = Path.Combine(Application.streamingAssetsPath, VERSION_FILE_NAME + FILE_EXTENSION);

        // On Android the streaming assets sit inside the package and cannot be read with File, so
        // the file is fetched through WWW and the coroutine waits for it.
        if (Application.platform == RuntimePlatform.Android)
        {
            yield return StartCoroutine(DownloadFile(txtFilePath));
        }
        else
        {
            fileData = File.ReadAllText(txtFilePath);
        }

        fullVersionString = fileData ?? string.Empty;
        // Exactly two parts are expected: "1.4.2_main" gives Version "1.4.2" and Branch "main". If
        // no text was read there are no parts, and an underscore inside the branch name gives
        // three. Either case logs an error and leaves both fields unchanged.
        string[] dataArray = fullVersionString.Split(new char[] { '_' }, System.StringSplitOptions.RemoveEmptyEntries);

        if (dataArray.Length == 2)
        {
            Version = dataArray[0];
            Branch = dataArray[1];
        }
        else
        {
            Debug.LogError("Wrong Format of version(format: (Version_Number)_(Branch_Name)) : Current String : " + fullVersionString);
        }
        yield return null;
        if (loadSceneRef!=null)
            loadSceneRef.LoadScene();
    }

    IEnumerator DownloadFile(string path)
    {
		WWW www = new WWW(path);
		yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Exception:" + www.error);
            yield break;
        }
        else
        {
            fileData = www.text;
        }
    }

    static string fullVersionString = string.Empty;
    static string Version = string.Empty;
    static string Branch = string.Empty;

    public static string GetFullVersion()
    {
        return fullVersionString;
    }

    public static string GetVersion()
    {
        return Version;
    }

    public static string GetBranch()
    {
        return Branch;
    }

    public static string GetFormatedVersion(string seperaterBetweenVersionAndBranch)
    {
        // With the separator " / ", a non-production build yields "1.4.2 / main" and a production
        // build yields "1.4.2".
        if (staticIsProduction == false)//means dev/test build
        {
            return Version + seperaterBetweenVersionAndBranch + Branch;
        }
        else
        {
            return Version;
        }
    }
}
