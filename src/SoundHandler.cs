/*
 * Plays the game's music tracks and sound effects through AudioSource fields set on this
 * component. It keeps the music and effect volumes in PlayerPrefs under MusicVolume and SfxVolume.
 * Start reads those keys, applies them, and marks the settings buttons off when a level is zero.
 * Music changes run as coroutines that move the volume a little each frame. The four Play and Stop
 * music calls first stop every coroutine on this component. Each effect call either skips while
 * its clip is playing or restarts it, and both volume setters name every effect source by hand.
 */
using UnityEngine;
using System.Collections;

public class SoundHandler : MonoBehaviour {

	public bool isMusicOff;
	public bool isSfxOff; 
    public SettingsMusicAnimationEvents mapMusicBtn;
    public SettingsMusicAnimationEvents gameMusicBtn;
    public SettingsSfxAnimationEvents mapSfxBtn;
    public SettingsSfxAnimationEvents gameSfxBtn;
    public AudioSource menuMusic;
	public AudioSource gameMusic;
	public AudioSource buttonClick;
	public AudioSource pop;
	public AudioSource multipop;
	public AudioSource bounce;
	public AudioSource starCollect;
	public AudioSource candyCollect;
    public AudioSource candyReached;
    public AudioSource heartCollect;
	public AudioSource multiCollect;
	public AudioSource iceCrack;
	public AudioSource iceMelt;
	public AudioSource open;
	public AudioSource locked;
    public AudioSource points;
	public AudioSource starScoreReached;
	public AudioSource firePop;
	public AudioSource fireBurnArea;
	public AudioSource zapPop;
	public AudioSource zapArea;
	public AudioSource explodePop;
	public AudioSource bombCountDownStart;
	public AudioSource pushEffect;
	public AudioSource lightningVortexPop;
	public AudioSource ok;
	public AudioSource great;
	public AudioSource fabulous;
	public AudioSource astounding;
	public AudioSource candyMagic;
    public Animator mapMusicButton;
    public Animator mapSfxButton;
    public Animator gameMusicButton;
    public Animator gameSfxButton;
    public AudioSource noStarEffect;
    public AudioSource oneStarEffect;
    public AudioSource twoStarEffect;
    public AudioSource threeStarEffect;

    /// <summary>
    /// Runs once when the component starts. LoadSettings runs only when at least one volume key has
    /// been saved; otherwise the sources keep the volumes set on them in the scene. Each setting is
    /// then read again with defaults of 0.25 for music and 1 for effects, so a first launch counts
    /// as both on.
    /// </summary>
    private void Start()   
    {
        if (PlayerPrefs.HasKey("MusicVolume") || PlayerPrefs.HasKey("SfxVolume"))
        {
            LoadSettings();
        }
        // The comparison is exact, so only a stored value of exactly 0 counts as off; a value such
        // as 0.01 still counts as on and starts the menu track.
        float musicSetting = PlayerPrefs.GetFloat("MusicVolume", .25f);
        if (musicSetting == 0)
        {
            //set music setting to off
            gameMusicBtn.isOff = true;
            mapMusicBtn.isOff = true;
            isMusicOff = true;
        }
        else
        {
            isMusicOff = false;
            menuMusic.Play();
        }
        float sfxSetting = PlayerPrefs.GetFloat("SfxVolume", 1);
        // This branch only flags effects as off. Their volumes were already set to 0 by
        // LoadSettings, because a stored 0 means the key exists.
        if (sfxSetting == 0)
        {
            gameSfxBtn.isOff = true;
            mapSfxBtn.isOff = true;
            isSfxOff = true;
        }
        else
        {
            isSfxOff = false;
        }
    }

    //called once when script starts up - load saved levels for both music and sfx
    public void LoadSettings()
    {
        // Both levels fall back to the same defaults that Start uses, so a missing key gives music
        // 0.25 and effects 1.
        SetMusicLevel(PlayerPrefs.GetFloat("MusicVolume", .25f));
        SetAllSfxLevels(PlayerPrefs.GetFloat("SfxVolume", 1));
    }

    //called when settings menu is visible
    public void LoadSfxSetting()
    {
        SetAllSfxLevels(PlayerPrefs.GetFloat("SfxVolume", 1));
    }

    //called when settings menu is visible
    public void LoadMusicSetting()
    {
        SetMusicLevel(PlayerPrefs.GetFloat("MusicVolume", .25f));
    }
    
    /// <summary>
    /// Only writes the preference. The live effect volumes change through SetAllSfxLevels or a
    /// later LoadSfxSetting call.
    /// </summary>
    public void SaveSfxSettings(float value)
    {
        PlayerPrefs.SetFloat("SfxVolume", value);
    }
    /// <summary>
    /// Like SaveSfxSettings, this only stores the value; SetMusicLevel or LoadMusicSetting applies
    /// it.
    /// </summary>
    public void SaveMusicSetting(float value)
    {
        PlayerPrefs.SetFloat("MusicVolume", value);
    }

    //called when reset button is pressed so user can reset to default
    public void ResetSettings()
    {
        // The defaults are written first, so a later Load call or a restart gives the same levels
        // that are applied below.
        PlayerPrefs.SetFloat("MusicVolume", .25f);
        PlayerPrefs.SetFloat("SfxVolume", 1);
        SetMusicLevel(.25f);
        ResetAllSfxLevels();
    }

    public void PlayMenuMusic()
	{
		// Stopping every coroutine first cancels any fade still running on this component, so the
		// new fade starts from a known volume.
		StopAllCoroutines();
		StartCoroutine(FadeInMenuMusic());
	}
	
	public void StopMenuMusic()
	{
		StopAllCoroutines();
		StartCoroutine(FadeOutMenuMusic());
	}
	
	public void PlayGameMusic()
	{
		StopAllCoroutines();
		StartCoroutine(FadeInGameMusic());
	}
	
	public void StopGameMusic()
	{
		StopAllCoroutines();
		StartCoroutine(FadeOutGameMusic());
	}
	
	IEnumerator FadeInMenuMusic()
	{
		
		// The track starts silent and rises by 0.3 per second of frame time, so reaching 0.25
		// takes about 0.83 seconds. The last step can overshoot, and the assignment after the loop
		// sets the volume back to 0.25.
		menuMusic.volume = 0.0f;
		menuMusic.Play();
		while (menuMusic.volume < 0.25f)
		{
			menuMusic.volume += 0.3f * Time.deltaTime;
			yield return null;
		}
		menuMusic.volume = 0.25f;
	}
	
	IEnumerator FadeOutMenuMusic()
	{
		// The volume is set to 0.25 first, so the fade-out always takes about 0.83 seconds. The
		// track is stopped only after its volume reaches zero.
		menuMusic.volume = 0.25f;
		while (menuMusic.volume > 0.0f) 
		{
			menuMusic.volume -= 0.3f * Time.deltaTime;
			yield return null;
		}
		menuMusic.volume = 0.0f;
		menuMusic.Stop();
	}

	IEnumerator FadeInGameMusic()
	{
		
		// Same ramp as the menu fade-in, applied to the game track.
		gameMusic.volume = 0.0f;
		gameMusic.Play();
		while (gameMusic.volume < 0.25f)
		{
			gameMusic.volume += 0.3f * Time.deltaTime;
			yield return null;
		}
		gameMusic.volume = 0.25f;
	}
	
	IEnumerator FadeOutGameMusic()
	{
		// Same fade-out as the menu track: about 0.83 seconds from 0.25, then Stop.
		gameMusic.volume = 0.25f;
		while (gameMusic.volume > 0.0f) 
		{
			gameMusic.volume -= 0.3f * Time.deltaTime;
			yield return null;
		}
		gameMusic.volume = 0.0f;
		gameMusic.Stop();
	}
	
	public void SwitchToMenuMusic()
	{
		// Unlike the Play and Stop calls, this does not stop running coroutines first, so an
		// earlier fade keeps running alongside the crossfade.
		StartCoroutine(FadeOutGameFadeInMenuMusic());
	}
	
	public void SwitchToGameMusic()
	{
		StartCoroutine(FadeInGameFadeOutMenuMusic());
	}
	
	/// <summary>
	/// Crossfades at 0.2 per second on both tracks. The loop ends as soon as either track reaches
	/// its bound. Starting from game 0.25 and menu 0, it runs about 1.25 seconds. If the game track
	/// starts at 0.1, it ends after about 0.5 seconds and the menu volume jumps to 0.25.
	/// </summary>
	IEnumerator FadeOutGameFadeInMenuMusic()
	{
        if (!isMusicOff)
        {
            menuMusic.volume = 0.0f;
            menuMusic.Play();
            while (gameMusic.volume > 0.0f && menuMusic.volume < 0.25f)
            {
                gameMusic.volume -= 0.2f * Time.deltaTime;
                menuMusic.volume += 0.2f * Time.deltaTime;
                yield return null;
            }
            gameMusic.volume = 0.0f;
            menuMusic.volume = 0.25f;
            gameMusic.Stop();
        } else
        {
            // With music off, this cancels any running fades on this component and stops both
            // tracks at once instead of fading.
            StopAllCoroutines();
            gameMusic.Stop();
            menuMusic.Stop();
        }

    }
	
	/// <summary>
	/// Mirror of the crossfade above: the game track rises while the menu track falls, with the
	/// same early-exit rule.
	/// </summary>
	IEnumerator FadeInGameFadeOutMenuMusic()
	{
        if (!isMusicOff)
        {
            gameMusic.volume = 0.0f;
            gameMusic.Play();
            while (gameMusic.volume < 0.25f && menuMusic.volume > 0.0f)
            {
                gameMusic.volume += 0.2f * Time.deltaTime;
                menuMusic.volume -= 0.2f * Time.deltaTime;
                yield return null;
            }
            gameMusic.volume = 0.25f;
            menuMusic.volume = 0.0f;
            menuMusic.Stop();
        } else
        {
            StopAllCoroutines();
            gameMusic.Stop();
            menuMusic.Stop();
        }
    }
	
	public void PlayButtonClick()
	{
		// Skipping while the clip plays stops rapid repeated taps from restarting it. The other
		// guarded Play methods below follow the same rule.
		if (!buttonClick.isPlaying)
		{
			buttonClick.Play();
		}
	}
	
	public void PlayPop()
	{
        // Each pop gets a random pitch between 0.5 and 1.5 so repeated pops vary. The layered
        // multipop plays only when the player's points multiplier is above 1.
        float randomPitch = Random.Range(0.5f, 1.5f);
        pop.pitch = randomPitch;
		pop.Play();
		if (Management.instance.GetPlayerManager().playerGamePointsMultiplier > 1)
		{
			multipop.Play();
		}
	}

	public void PlayMultiPop()
	{
		multipop.Play();
	}
	
	public void PlayBounce()
	{
		if (!bounce.isPlaying)
		{
			bounce.Play();
		}
	}
	
	public void PlayStarCollect()
	{
		// A star collect always restarts the clip from the beginning instead of being skipped
		// while it plays.
		if (starCollect.isPlaying)
		{
			starCollect.Stop();
		}
		starCollect.Play();
	}
	
	public void PlayCandyCollect()
	{
		if (!candyCollect.isPlaying)
		{
			candyCollect.Play();
		}
	}

    public void PlayCandyReached()
    {
        if (!candyReached.isPlaying)
        {
            candyReached.Play();
        }
    }

    public float GetCandyCollectTime()
	{
		// Returns the clip length in seconds, which does not depend on the source's pitch or
		// whether it is playing.
		return candyCollect.clip.length;
	}

    public void PlayHeartCollect()
    {
        if (!heartCollect.isPlaying)
        {
            heartCollect.Play();
        }
    }

    public void PlayMultiCollect()
	{
		if (!multiCollect.isPlaying)
		{
			multiCollect.Play();
		}
	}
	
	public void PlayStarScoreReached()
	{
		if (!starScoreReached.isPlaying)
		{
			starScoreReached.Play();
		}
	}
	
	public void PlayIceCrack()
	{
		if (!iceCrack.isPlaying)
		{
			iceCrack.Play();
		}
	}
	
	public void PlayIceMelt()
	{
		if (!iceMelt.isPlaying)
		{
			iceMelt.Play();
		}
	}
	
	public void PlayOpen()
	{
		if (!open.isPlaying)
		{
			open.Play();
		}
	}
	
	public void PlayLocked()
	{
		if (!locked.isPlaying)
		{
			locked.Play();
		}
	}

    public void PlayPoints()
    {
        if (!points.isPlaying)
        {
            points.Play();
        }
    }
    
    public void PlayFirePop()
	{
		// This call is unguarded, so every call restarts the clip even mid-play. The zap, explode,
		// countdown, push and vortex pops work the same way.
		firePop.Play();
	}
	
	public void PlayFireBurnArea()
	{
		if (!fireBurnArea.isPlaying)
		{
			fireBurnArea.Play();
		}
	}
	
	public void PlayZapPop()
	{
		zapPop.Play();
	}
	
	public void PlayZapArea()
	{
		if (!zapArea.isPlaying)
		{
			zapArea.Play();
		}
	}
	
	public void PlayExplodePop()
	{
		explodePop.Play();
	}
	
	public void PlayBombCountDownStart()
	{
		bombCountDownStart.Play();
	}
	
	public void PlayPushEffect()
	{
		pushEffect.Play();
	}
	
	public void PlayLightningVortexPop()
	{
		lightningVortexPop.Play();
	}
	
	public void PlayOk()
	{
		if (!ok.isPlaying)
		{
            ok.Play();
        }
	}
	
	public void PlayGreat()
	{
		if (!great.isPlaying)
		{
			// Each praise level stops only the level just below it: great stops ok, fabulous stops
			// great, and astounding stops fabulous. Jumping straight from ok to astounding leaves
			// ok playing.
			ok.Stop();
			great.Play();
		}
	}
	
	public void PlayFabulous()
	{
		if (!fabulous.isPlaying)
		{
			great.Stop();
			fabulous.Play();
		}
	}
	
	public void PlayAstounding()
	{
		if (!astounding.isPlaying)
		{
			fabulous.Stop();
			astounding.Play();
		}
	}
	
	public void PlayCandyMagic()
	{
		if (!candyMagic.isPlaying)
		{
			candyMagic.Play();
		}
	}

    public void PlayResultsPanelEffect(int starScore)
    {
        // Only scores 0 to 3 are handled; any other value plays nothing.
        if (starScore == 0)
        {
            if (!noStarEffect.isPlaying)
            {
                noStarEffect.Play();
            }
        }
        else if (starScore == 1)
        {
            if (!oneStarEffect.isPlaying)
            {
                oneStarEffect.Play();
            }
        }
        else if (starScore == 2)
        {
            if (!twoStarEffect.isPlaying)
            {
                twoStarEffect.Play();
            }
        }
        else if (starScore == 3)
        {
            if (!threeStarEffect.isPlaying)
            {
                threeStarEffect.Play();
            }
        }
    }

    public void SetMusicLevel(float level)
    {
        // Both tracks get the same level whether or not they are playing. A level of 0 stops both,
        // but a level above 0 does not restart them.
        menuMusic.GetComponent<AudioSource>().volume = level;
        gameMusic.GetComponent<AudioSource>().volume = level;
        if (level == 0)
        {
            menuMusic.Stop();
            gameMusic.Stop();
        }
    }

    /// <summary>
    /// This must list every effect AudioSource field, which is every AudioSource field except the
    /// two music tracks. A new effect field left out here keeps its scene volume when the player
    /// changes the setting.
    /// </summary>
    public void SetAllSfxLevels(float level)
    {
        buttonClick.volume = level; pop.volume = level; multipop.volume = level; bounce.volume = level; starCollect.volume = level; candyCollect.volume = level;
        candyReached.volume = level; heartCollect.volume = level; multiCollect.volume = level; iceCrack.volume = level; iceMelt.volume = level;
        open.volume = level; locked.volume = level; firePop.volume = level; fireBurnArea.volume = level; zapPop.volume = level;
        zapArea.volume = level; explodePop.volume = level; bombCountDownStart.volume = level; pushEffect.volume = level;
        lightningVortexPop.volume = level; points.volume = level; starScoreReached.volume = level; ok.volume = level; great.volume = level;
        fabulous.volume = level; astounding.volume = level; candyMagic.volume = level; noStarEffect.volume = level; oneStarEffect.volume = level;
        twoStarEffect.volume = level; threeStarEffect.volume = level;
    }

    /// <summary>
    /// Uses the same list as SetAllSfxLevels with the level fixed at 1, the effects default, so the
    /// two lists must be kept in step.
    /// </summary>
    public void ResetAllSfxLevels()
    {
        buttonClick.volume = 1f; pop.volume = 1f; multipop.volume = 1f; bounce.volume = 1f; starCollect.volume = 1f; candyCollect.volume = 1f;
        candyReached.volume = 1f; heartCollect.volume = 1f; multiCollect.volume = 1f; iceCrack.volume = 1f; iceMelt.volume = 1f;
        open.volume = 1f; locked.volume = 1f; firePop.volume = 1f; fireBurnArea.volume = 1f; zapPop.volume = 1f;
        zapArea.volume = 1f; explodePop.volume = 1f; bombCountDownStart.volume = 1f; pushEffect.volume = 1f;
        lightningVortexPop.volume = 1f; points.volume = 1f; starScoreReached.volume = 1f; ok.volume = 1f; great.volume = 1f;
        fabulous.volume = 1f; astounding.volume = 1f; candyMagic.volume = 1f; noStarEffect.volume = 1f; oneStarEffect.volume = 1f;
        twoStarEffect.volume = 1f; threeStarEffect.volume = 1f;
    }
}
