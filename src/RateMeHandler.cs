/*
 * Links a rate-the-app prompt to player rewards and remembers whether the player agreed to rate.
 * That flag is read from the PlayerPrefs key "DidUserRateAppYet" at Start, set by
 * OnUserRatedPreventFurtherRating and written back on destroy. The Tempt methods show the prompt
 * through rateManager with a message and amount taken from PlayerPrefs. They pass a callback that
 * grants hearts or candy.
 */
using UnityEngine;

public class RateMeHandler : MonoBehaviour, IRateMeCompatible
{
    public bool didUserRateYet = false;
    public Sprite heartRewardIcon;
    public Sprite currencyRewardIcon;
    public PlayerHandler playerHandler;
    public RateMeManager rateManager;
    public OnResultsMenuEnable onResultsScript;
    /// <summary>
    /// An Inspector toggle: turning it on during play makes the next Update clear the stored flag
    /// and switch itself off, so the prompt can be tried again. Start clears it so a value saved in
    /// the scene does not erase the flag on load.
    /// </summary>
    public bool eraseRateMePlayerPrefs = false;

    void Start()
    {
       eraseRateMePlayerPrefs = false;
        didUserRateYet = PlayerPrefs.GetInt("DidUserRateAppYet", 0) == 1;
    }

    private void Update()
    {
        if (eraseRateMePlayerPrefs)
        {
            eraseRateMePlayerPrefs = false;
            PlayerPrefs.SetInt("DidUserRateAppYet", 0);
            didUserRateYet = false;
        }
    }

    /// <summary>
    /// Shows the candy offer through the handler Management returns. It then stops the character's
    /// losing tear effect and shows the save-me button on the results menu.
    /// </summary>
    public void RateMeWithCandy()
    {
            Management.instance.GetRateMeHandler().TemptWithCurrency();
            Management.instance.GetCharacterHandler().StopLoseTearPfx();
            onResultsScript.ShowSaveMeBtn();
    }

    public void TemptWithHearts()
    {
        #region TemptWithHeartsVariables

        int heartAmount = PlayerPrefs.GetInt("HeartsForRateMeAmount", 5);
        // RateMeTextString is shared with the candy prompt. If it is stored, both prompts show the
        // same text, and the built-in default is used only when the key is missing.
        string tempString = PlayerPrefs.GetString("RateMeTextString", "Rate now and get " + heartAmount + " hearts!");
      
        rateManager.Show(tempString, heartRewardIcon, heartAmount + " hearts!", OnUserRatedHeartsBribe, 5d);

        #endregion
    }

    public void TemptWithCurrency()
       {
		int candyAmount = PlayerPrefs.GetInt("CandyForRateMeAmount", 10);//default value will be 10 candy if PlayerPref isn't found
		string tempString = PlayerPrefs.GetString("RateMeTextString", "Rate now and get " + candyAmount + " candy!");

        rateManager.Show(tempString,currencyRewardIcon, "+" + candyAmount, OnUserRatedCurrencyBribe, 5d);
    }

    public void TemptWithNothing()
    {
        Management.instance.GetRateMeManager().ShowNoBribe();
    }

    /// <summary>
    /// bribeAmount is not used: the amount is read again with the same default as the prompt. With
    /// no stored key, AddHeart runs 5 times.
    /// </summary>
    public void OnUserRatedHeartsBribe(double bribeAmount)
    {
        int heartAmount = PlayerPrefs.GetInt("HeartsForRateMeAmount", 5);
        Debug.Log("giving " + heartAmount + " hearts as reward");
        for (int i = 0; i < heartAmount; i++)
        {
            playerHandler.AddHeart();
        }
    }

    public void OnUserRatedCurrencyBribe(double bribeAmount)
    {
        int candyAmount = PlayerPrefs.GetInt("CandyForRateMeAmount", 10);
        Debug.Log("adding " + candyAmount + " candy as a reward");
        playerHandler.AddCandy(candyAmount);
    }

    public bool DidUserRateAppYet()
    {
        return didUserRateYet;
    }

    public void OnUserRatedPreventFurtherRating()
    {
        PlayerPrefs.SetInt("DidUserRateAppYet", 1);
        Debug.Log("the user has agreed to rate the app.");
        didUserRateYet = true;
    }

    /// <summary>
    /// Saves whatever the flag holds at teardown. A reset from allowRatingAgain therefore reaches
    /// PlayerPrefs only here.
    /// </summary>
    void OnDestroy()
    {
        int didUserRate = DidUserRateAppYet() ? 1 : 0;
        PlayerPrefs.SetInt("DidUserRateAppYet", didUserRate);
    }

    public void allowRatingAgain()
    {
        didUserRateYet = false;
    }
}
