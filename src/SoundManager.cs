/*
 * Central access point for game audio: one persistent instance in a static field, plus a
 * SoundGroup for each category of sound. Each play method first checks that its group is assigned.
 * It then plays a clip one-shot, chosen at random or by an enum value used as the clip index, or
 * it switches a looping track. PlayLooping clears any fade and resets volume to 1, so a
 * StopPlaying call right before it on the same group does not silence the new clip.
 */
using UnityEngine;

// Handles all sounds in a nice, neat way
public class SoundManager : MonoBehaviour
{
	public static SoundManager soundManager;

	public SoundGroup menuClickSounds;
	public SoundGroup enemyDeathSounds;
	public SoundGroup enemyArmorBreaks;
	public SoundGroup trophyPickup;
	public SoundGroup playerSounds;
	public SoundGroup playerLightning;
	public SoundGroup playerEngineLoops;
	public SoundGroup playerShieldLoop;
	public SoundGroup playerShieldHit;
	public SoundGroup bossHits;
	public SoundGroup bossAttacks;
	public SoundGroup bossDeath;
	public SoundGroup musicTracks;
	/// <summary>
	/// Set by a SoundGroup flagged as special when it starts, and cleared when that group is
	/// destroyed; while it is set, PlaySpecialSong replaces the level music.
	/// </summary>
	public SoundGroup specialTrack;

	/// <summary>
	/// Values are clip indices into menuClickSounds, so the clip order in that group must match.
	/// </summary>
	public enum MenuClicks
	{
		BEEP = 0,
		BOOP,
		SWISH
	}

	/// <summary>
	/// Values double as clip indices into playerSounds for the one-shot types; SHIELD and LIGHTNING
	/// are routed to their own groups by PlayPlayerSound.
	/// </summary>
	public enum PlayerSoundType
	{
		CANNON = 0,
		LIGHTNING,
		BOMB,
		SHIELD,
		DEATH,
		RESPAWN,
		HIT
	}

	/// <summary>
	/// Values are clip indices into musicTracks.
	/// </summary>
	public enum SoundTracks
	{
		MENU = 0,
		LEVEL
	}

	public enum EngineLoop
	{
		DRONE = 0,
		RUNNING
	}

	public enum BossAttacks
	{
		SHOT = 0,
		BOMB
	}

	// Use this for initialization
	void Start ()
	{
		if(soundManager == null)
		{
			soundManager = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			Destroy(this);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void PlayEnemyDeathSound()
	{
		if(enemyDeathSounds != null)
			enemyDeathSounds.PlayClip();
	}

	public void PlayEnemyArmorSound()
	{
		if(enemyArmorBreaks != null)
			enemyArmorBreaks.PlayClip();
	}

	public void PlayBossHitSound()
	{
		if(bossHits != null)
			bossHits.PlayClip();
	}

	public void PlayTrophySound()
	{
		if(trophyPickup != null)
			trophyPickup.PlayClip();
	}

	public void PlayPlayerSound(PlayerSoundType playerSoundType)
	{
		if(playerSounds != null)
		{
			// Shield starts a loop and lightning plays a random clip from its own group, but
			// playerSounds must still be assigned for either to play.
			if(playerSoundType == PlayerSoundType.SHIELD)
				PlayShieldLoop();
			else if(playerSoundType == PlayerSoundType.LIGHTNING)
				PlayLightningSound();
			else
				playerSounds.PlayClip((int)playerSoundType);
		}
	}

	// Random lightning sounds
	public void PlayLightningSound()
	{
		if(playerLightning != null)
			playerLightning.PlayClip();
	}

	public void PlayButtonClick(MenuClicks menuClick)
	{
		if(menuClickSounds != null)
		{
			menuClickSounds.PlayClip((int)menuClick);
		}
	}

	public void PlaySong(SoundTracks soundTrack)
	{
		if(musicTracks != null)
		{
			musicTracks.StopPlaying();
			// The special track is a separate group, so it fades out while the regular track
			// switches to the requested clip at full volume.
			if(specialTrack != null)
				specialTrack.StopPlaying();

			musicTracks.PlayLooping((int)soundTrack);
		}
	}

	// Plays the special track in place of the normal music
	public void PlaySpecialSong()
	{
		// Fade out the normal music
		if(specialTrack != null)
		{
			if(musicTracks != null)
				musicTracks.StopPlaying();
			specialTrack.StopPlaying();
			specialTrack.PlayLooping(0);
		}
	}

	// Player shield loop
	public void PlayShieldLoop()
	{
		if(playerShieldLoop != null)
		{
			playerShieldLoop.StopPlaying();
			playerShieldLoop.PlayLooping(0);
		}
	}

	public void StopShieldLoop()
	{
		if(playerShieldLoop != null)
			playerShieldLoop.StopPlaying();
	}

	// Play specific looping engine sound
	public void PlayEngineLoop(EngineLoop engineLoop)
	{
		if(playerEngineLoops != null)
		{
			playerEngineLoops.StopPlaying();
			playerEngineLoops.PlayLooping((int)engineLoop);
		}
	}

	public void PlayShieldHitSound()
	{
		if(playerShieldHit != null)
			playerShieldHit.PlayClip();
	}

	// Called for player death/level transitions
	public void StopEngineLoop()
	{
		if(playerEngineLoops != null)
			playerEngineLoops.StopPlaying();
	}

	public void PlayEnemyAttack(BossAttacks attack)
	{
		if(bossAttacks != null)
		{
			bossAttacks.PlayClip((int)attack);
		}
	}

	public void PlayBossDeathSound()
	{
		if(bossDeath != null)
		{
			bossDeath.StopPlaying();
			bossDeath.PlayLooping(0);
		}
	}

	public void StopBossDeathSound()
	{
		if(bossDeath != null)
			bossDeath.StopPlaying();
	}
}
