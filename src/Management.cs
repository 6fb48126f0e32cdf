/*
 * Acts as the hub through which handlers reach each other: Awake stores this component in the
 * static instance, and each getter returns the handler assigned to its field. Start then loads the
 * level table, sets up the player from saved data, and initializes unibillHandler, in that order.
 * Callers go through Management.instance, so any access before Awake runs finds it null.
 */
using UnityEngine;

public class Management : MonoBehaviour {
	/// <summary>
	/// Holds the last Management whose Awake ran; a second one in a scene replaces the first.
	/// </summary>
	public static Management instance;

	public LevelHandler levelHandler;
	public PlayerHandler playerHandler;
	public LevelScoreImgHandler levelScoreImgHandler;
	public ScorePfxHandler scorePfxHandler;
	public SoundHandler soundHandler;
	public ActivationHandler activationHandler;
	public GameStateHandler gameStateHandler;
	public SlowTimeHandler slowTimeHandler;
	public TimeHandler timeHandler;
	public ScreenHandler screenHandler;
	public StoreHandler storeHandler;
	public PopHandler popHandler;
	public FTUEHandler ftueHandler;
	public MapHandler mapHandler;
	public CharacterHandler characterHandler;
	public VideoHandler videoHandler;
	public RateMeHandler rateMeHandler;
	public RateMeManager rateMeManager;
	public StartLevelMenuHandler startLevelMenuHandler;
	public DistortionHandler distortionHandler;
	public SettingsHandler settingsHandler;
	public FaceBookHandler faceBookHandler;
	/// <summary>
	/// This field has no getter below; Start initializes it directly.
	/// </summary>
	public UnibillHandler unibillHandler;

	void Awake () {
		instance = this;
	}

	void Start () {
		//load the level data, then the player's saved data
		levelHandler.LoadLevelData ();
		// Level arrays such as unitCount are sized to the CSV's level count only inside
		// LoadLevelData, so this call must stay after it.
		playerHandler.InitAfterDataLoad ();
		unibillHandler.Initialize ();
	}

	/// <summary>
	/// Each getter is a plain field read; a field left unassigned in the scene makes its getter
	/// return null.
	/// </summary>
	public LevelHandler GetLevelManager () { return levelHandler; }
	public PlayerHandler GetPlayerManager () { return playerHandler; }
	public LevelScoreImgHandler GetLevelStarGOManager () { return levelScoreImgHandler; }
	public ScorePfxHandler GetScorePfxManager () { return scorePfxHandler; }
	public SoundHandler GetSoundManager () { return soundHandler; }
	public ActivationHandler GetActivationManager () { return activationHandler; }
	public GameStateHandler GetGameStateManager () { return gameStateHandler; }
	public SlowTimeHandler GetSlowTimeManager () { return slowTimeHandler; }
	public TimeHandler GetTimeManager () { return timeHandler; }
	public ScreenHandler GetScreenManager () { return screenHandler; }
	public StoreHandler GetStoreManager () { return storeHandler; }
	public PopHandler GetPopManager () { return popHandler; }
	public FTUEHandler GetFTUEHandler () { return ftueHandler; }
	public MapHandler GetMapManager () { return mapHandler; }
	public CharacterHandler GetCharacterHandler () { return characterHandler; }
	public VideoHandler GetVideoHandler () { return videoHandler; }
	public RateMeHandler GetRateMeHandler () { return rateMeHandler; }
	public RateMeManager GetRateMeManager () { return rateMeManager; }
	public StartLevelMenuHandler GetStartLevelMenuManager () { return startLevelMenuHandler; }
	public DistortionHandler GetDistortionHandler () { return distortionHandler; }
	public SettingsHandler GetSettingsManager () { return settingsHandler; }
	public FaceBookHandler GetFaceBookHandler () { return faceBookHandler; }
}
