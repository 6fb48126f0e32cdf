/*
 * Fills the three boost buttons on the start-level menu with a type, amount and cost taken from
 * the current level's row of boost data. It also stores per-boost unlock flags in PlayerPrefs.
 * When candy is returned for a boost, it clears the wentToStore flag and has the player manager
 * save and redisplay the candy total.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartLevelMenuHandler : MonoBehaviour
{
    public BoostButtonBehavior boost0;
    public BoostButtonBehavior boost1;
    public BoostButtonBehavior boost2;
    public Text startLevelTitle;
    public bool wentToStore;

    private int tempInt;

    public GameObject startLevelMenu;

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Stores 1 under BoostLevelReached plus the number, so boostNum 2 writes BoostLevelReached2.
    /// GetPlayerUnlockBoostData reads the same key and returns 0 when nothing was saved.
    /// </summary>
    public void SavePlayerUnlockBoostData(int boostNum)
    {

        PlayerPrefs.SetInt("BoostLevelReached" + boostNum, 1);

    }

    void SetBoostUnlockLevelsToLevelData()
    {

        // Copies the three saved unlock levels into the level manager; each one is 0 when unsaved.
        Management.instance.GetLevelManager().boost0UnlockLevel = PlayerPrefs.GetInt("Boost0UnlockLevel", 0);
        Management.instance.GetLevelManager().boost1UnlockLevel = PlayerPrefs.GetInt("Boost1UnlockLevel", 0);
        Management.instance.GetLevelManager().boost2UnlockLevel = PlayerPrefs.GetInt("Boost2UnlockLevel", 0);

    }

    public int GetPlayerUnlockBoostData(int boostNum)
    {

        return PlayerPrefs.GetInt("BoostLevelReached" + boostNum, 0);

    }

    //called from Management script
    public void ResetBoostUnlocked()
    {
        // Only boosts 0 to 2 are cleared, one for each of the three buttons.
        PlayerPrefs.SetInt("BoostLevelReached0", 0);
        PlayerPrefs.SetInt("BoostLevelReached1", 0);
        PlayerPrefs.SetInt("BoostLevelReached2", 0);
    }

    public void SetBoostCostsToUI()
    {
        int currentLevel = Management.instance.GetLevelManager().GetCurrentLevel();
        // The current level is used directly as the index into boostData, so that level must have
        // a row.
        string line = Management.instance.GetLevelManager().boostData[currentLevel];
        string[] words = CSVReader.SplitCsvLine(line);
        // The row holds three fields per button, in the order type, amount, cost. For example,
        // "1,3,50,2,1,75,0,0,0" gives boost0 type 1, amount 3 and cost 50, and boost1 type 2,
        // amount 1 and cost 75. Fields past the ninth are ignored, and a short row leaves the
        // later buttons unchanged.
        for (int i = 0; i < words.Length; i++)
        {
            if (i == 0)
            {
                // A field that fails to parse sets tempInt to 0, so the button receives 0 rather
                // than keeping its old value.
                int.TryParse(words[i], out tempInt);
                boost0.SetBoostType(tempInt);

            }
            else if (i == 1)
            {
                int.TryParse(words[i], out tempInt);
                boost0.SetBoostAmount(tempInt);

            }
            else if (i == 2)
            {
                int.TryParse(words[i], out tempInt);
                boost0.SetBoostCost(tempInt);

            }
            else if (i == 3)
            {
                int.TryParse(words[i], out tempInt);
                boost1.SetBoostType(tempInt);

            }
            else if (i == 4)
            {
                int.TryParse(words[i], out tempInt);
                boost1.SetBoostAmount(tempInt);

            }
            else if (i == 5)
            {
                int.TryParse(words[i], out tempInt);
                boost1.SetBoostCost(tempInt);

            }
            else if (i == 6)
            {
                int.TryParse(words[i], out tempInt);
                boost2.SetBoostType(tempInt);

            }
            else if (i == 7)
            {
                int.TryParse(words[i], out tempInt);
                boost2.SetBoostAmount(tempInt);

            }
            else if (i == 8)
            {
                int.TryParse(words[i], out tempInt);
                boost2.SetBoostCost(tempInt);

            }
        }

    }

    //called when we leave the page
    public void Reset()
    {
        // Unity also calls a public Reset when the component is reset in the editor; here that
        // only clears the flag.
        wentToStore = false;
    }

    public void ReturnCandyForBoost()
    {
        // Clears wentToStore before the player manager saves the candy score and refreshes its
        // display.
        Reset();
        Management.instance.GetPlayerManager().SavePlayerCandyScore();
        Management.instance.GetPlayerManager().SetPlayerCandyTotalToUI();
    }
}
