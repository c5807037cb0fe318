/*
 * Keeps the player's money, level progress, trophy-piece bits, upgrade levels and mode flags in
 * one persistent singleton, and mirrors them to PlayerPrefs. Start claims the static instance and
 * calls Load only when a "Money" key exists. OnNewGame wipes every preference and writes a fresh
 * state. LevelCompleted and GainHighScoreMoney change memory only, so Save must run to persist
 * them. Per-level high scores, by contrast, go straight to PlayerPrefs.
 */
using UnityEngine;

// Stores the total money and progress of each level
public class ProgressTracker : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to run Start; any later instance destroys its own component, so
	/// callers reach the tracker only through this field.
	/// </summary>
	public static ProgressTracker progressTracker;

	public const int LAST_LEVEL = 26;

	public const int maxUpgradeLevel = 3;
	/// <summary>
	/// Values index upgradeLevels and the "Upgrade0" to "Upgrade5" keys, so the six members must
	/// stay numbered 0 to 5.
	/// </summary>
	public enum UpgradeType
	{
		BOMB = 0,
		CANNON = 1,
		LIGHTNING = 2,
		SHIELD = 3,
		HP = 4,
		LIVES = 5
	};

	public int trophyPieceValue = 10;

	private int money = 0;
	private int highestLevelCompleted = -1;
	/// <summary>
	/// One bit per trophy piece 0 to 29. Trophies 0 to 3 use five bits each (bits 0 to 19), and
	/// trophies 4 to 6 use three bits each, starting at bit 20.
	/// </summary>
	private int trophyPieceFlags = 0;
	private int[] upgradeLevels = new int[6];

	// Game progress info
	public bool isGameLoaded = false;
	private bool completedGame = false;
	private bool hardModeCompleted = false;
	private int lastPointsGainedFromEnemies = 0;
	private int lastPointsGainedFromTrophies = 0;
	private int previousHighScore = 0;
	private int lastCompletedLevel = 0;
	private bool hardMode = false;

	public bool cameFromEndGame = false;

	// Use this for initialization
	void Start ()
	{
		// If there is not another progress tracker alive
		if(progressTracker == null)
		{
			// Set ourself as the progress tracker
			progressTracker = this;
			DontDestroyOnLoad(this);

			// Load game progress
			if(PlayerPrefs.HasKey("Money"))
			{
				Load();
			}
			else
			{
				isGameLoaded = false;
			}
		}
		else // Progress tracker already alive
		{
			// This is a second/duplicate progress tracker
			// Destroy it
			Destroy(this);
		}
	}

	public void OnNewGame(bool hardMode)
	{
		// Clears all keys, including every "HighScore" entry, so GetLevelHighScore returns 0 for
		// each level afterwards.
		PlayerPrefs.DeleteAll();

		money = 0;
		PlayerPrefs.SetInt("Money", money);

		highestLevelCompleted = -1;
		PlayerPrefs.SetInt("HighestLevel", highestLevelCompleted);

		PlayerPrefs.SetInt("TrophyPieces", trophyPieceFlags);

		for(int i = 0; i < 6; ++i)
		{
			upgradeLevels[i] = 0;
			PlayerPrefs.SetInt("Upgrade" + i.ToString(), upgradeLevels[i]);
		}

		this.hardMode = hardMode;

		PlayerPrefs.SetInt("HardMode", hardMode ? 1: 0);
		PlayerPrefs.SetInt("GameCompleted", IsGameComplete() ? 1 : 0);
		PlayerPrefs.SetInt("HardModeCompleted", IsHardModeComplete() ? 1: 0);
		PlayerPrefs.Save();

		isGameLoaded = true;
	}

	public void LevelCompleted(int level)
	{
		lastCompletedLevel = level;

		// Keeps the maximum, so replaying an earlier level never lowers progress.
		if(level > highestLevelCompleted)
			highestLevelCompleted = level;

		if(level == LAST_LEVEL)
		{
			completedGame = true;
			if(hardMode)
				hardModeCompleted = true;
		}
	}

	/// <summary>
	/// Pays out only the amount by which the new total beats the stored high score. Example: 300
	/// from enemies plus 50 from trophies against a stored 200 gives 150 money and records 350. A
	/// total of 180 gives nothing and leaves 200 in place.
	/// </summary>
	public void GainHighScoreMoney(int moneyFromEnemies, int moneyFromTrophies, int level)
	{
		lastPointsGainedFromEnemies = moneyFromEnemies;
		lastPointsGainedFromTrophies = moneyFromTrophies;

		// If this score is better than the previous best on this level
		int highScore = GetLevelHighScore(level);
		int moneyGain = moneyFromEnemies + moneyFromTrophies - highScore;
		if(moneyGain > 0)
		{
			// Give money for this new high score
			AcquireMoney(moneyGain);
			// And record the new score
			SetLevelHighScore(level, moneyFromEnemies + moneyFromTrophies);
		}

		// Show how much we did better by
		previousHighScore = highScore;
	}

	public void SetLevelHighScore(int level, int score)
	{
		// Written to PlayerPrefs at once, unlike money and levels, which wait for Save.
		PlayerPrefs.SetInt("HighScore" + level.ToString(), score);
	}

	public void AcquireMoney(int amount)
	{
		if(amount > 0)
			money += amount;
	}

	public bool SpendMoney(int amount)
	{
		if(money >= amount)
		{
			money -= amount;
			return true;
		}

		return false;
	}

	public int GetMoney()
	{
		return money;
	}

	public void AcquireTrophyPiece(int piece)
	{
		if(piece < 0 || piece > 29)
			return;

		trophyPieceFlags |= 1 << (piece & 0x1F);
	}

	public bool IsTrophyPieceAcquired(int piece)
	{
		if(piece < 0 || piece > 29)
			return false;

		return (trophyPieceFlags & (1 << piece)) > 0;
	}

	/// <summary>
	/// Trophies 7 and 8 come from the completion flags rather than piece bits. Trophies 0 to 3 need
	/// all five of their bits and 4 to 6 all three; for example, trophy 5 checks mask 7 &lt;&lt;
	/// 23, which is bits 23 to 25.
	/// </summary>
	public bool IsTrophyCompleted(int trophy)
	{
		if(trophy < 0 || trophy >= 9)
			return false;

		if(trophy == 7)
			return IsGameComplete();
		if(trophy == 8)
			return IsHardModeComplete();

		int mask;
		if(trophy < 4)
		{
			mask = 0x1F << (trophy*5);
			return (trophyPieceFlags & mask) == mask;
		}
		else
		{
			int offTrophy = 20 + (trophy - 4)*3;
			mask = 7 << offTrophy;
			return (trophyPieceFlags & mask) == mask;
		}

	}

	/// <summary>
	/// Shifts a trophy's piece bits down to bit 0, so bit n is that trophy's nth piece; trophies 7
	/// and 8 give 0. Example: trophy 2 holding pieces 10 and 12 returns 0b101 = 5.
	/// </summary>
	public int GetTrophyFlags(int trophy)
	{
		int mask = 0;

		if(trophy < 0 || trophy >= 7)
			return 0;
		
		if(trophy < 4)
		{
			mask = 0x1F << (trophy*5);
			return (trophyPieceFlags & mask) >> (trophy * 5);
		}
		else
		{
			int offTrophy = 20 + (trophy - 4)*3;
			mask = 7 << offTrophy;
			return (trophyPieceFlags & mask) >> offTrophy;
		}
	}

	/// <summary>
	/// Cost rises linearly with the current level: BOMB at level 1 costs 1*200+100 = 300, and HP at
	/// level 2 costs 400. Unknown values are priced like LIVES.
	/// </summary>
	public int GetUpgradeCost(int upgrade)
	{
		int curLevel = GetUpgradeLevel(upgrade);

		switch((UpgradeType)upgrade)
		{
			case UpgradeType.BOMB:		return curLevel*200 + 100;
			case UpgradeType.CANNON:
				return curLevel*100 + 100;
			case UpgradeType.LIGHTNING:	return curLevel*200 + 100;
			case UpgradeType.SHIELD:	return curLevel*100 + 100;
			case UpgradeType.HP:
				return curLevel*100 + 200;
			case UpgradeType.LIVES:
			default:	return curLevel*200 + 100;
		}
	}

	/// <summary>
	/// Out-of-range types and maxed upgrades are ignored, and the level rises only if SpendMoney
	/// succeeds.
	/// </summary>
	public void BuyUpgrade(int upgrade)
	{
		if(upgrade >= 0 && upgrade < 6)
		{
			if(upgradeLevels[upgrade] < maxUpgradeLevel)
			{
				if(SpendMoney(GetUpgradeCost(upgrade)))
				{
					++upgradeLevels[upgrade];
				}
			}
		}
	}

	public int GetUpgradeLevel(int upgrade)
	{
		if(upgrade >= 0 && upgrade < 6)
			return upgradeLevels[upgrade];

		return 0;
	}

	public int GetUpgradeLevel(UpgradeType upgrade)
	{
		int upgradeVal = (int)upgrade;
		if(upgradeVal >= 0 && upgradeVal < 6)
			return upgradeLevels[upgradeVal];

		return 0;
	}

	public int GetLastEnemiesScore()
	{
		return lastPointsGainedFromEnemies;
	}

	public int GetLastTrophyScore()
	{
		return lastPointsGainedFromTrophies;
	}

	public int GetLastCompletedLevel()
	{
		return lastCompletedLevel;
	}

	public int GetLastCompletedLevelHighScore()
	{
		return previousHighScore;
	}

	public int GetLevelHighScore(int level)
	{
		if(PlayerPrefs.HasKey("HighScore" + level.ToString()))
			return PlayerPrefs.GetInt("HighScore" + level.ToString());

		return 0;
	}

	// Returns -1 for start
	public int GetHighestLevelCompleted()
	{
		return highestLevelCompleted;
	}

	public string GetLevelName(int level)
	{
		// 0 is the start
		if(level < 0 || level > LAST_LEVEL)
			return "Menu";

		return "ScrollingLevel " + level.ToString();
	}

	/// <summary>
	/// True after levels 6, 13 and 20, where the next level number is a multiple of 7.
	/// </summary>
	public bool WasLastLevelBackView()
	{
		return ((lastCompletedLevel + 1) % 7) == 0 && lastCompletedLevel != 0;
	}

	public bool WasLastLevelTheEnd()
	{
		return lastCompletedLevel == LAST_LEVEL;
	}

	public bool IsGameComplete()
	{
		return completedGame;
	}

	public bool IsHardModeComplete()
	{
		return hardModeCompleted;
	}

	public bool IsGameLoad()
	{
		return isGameLoaded;
	}

	public bool IsHardMode()
	{
		return hardMode;
	}

	public bool Save()
	{
		PlayerPrefs.SetInt("Money", money);
		PlayerPrefs.SetInt("HighestLevel", highestLevelCompleted);
		PlayerPrefs.SetInt("TrophyPieces", trophyPieceFlags);

		for(int i = 0; i < 6; ++i)
		{
			PlayerPrefs.SetInt("Upgrade" + i.ToString(), upgradeLevels[i]);
		}

		PlayerPrefs.SetInt("HardMode", hardMode ? 1 : 0);
		PlayerPrefs.SetInt("GameCompleted", IsGameComplete() ? 1 : 0);
		PlayerPrefs.SetInt("HardModeCompleted", IsHardModeComplete() ? 1 : 0);

		PlayerPrefs.Save();
		return true;
	}


	public bool Load()
	{
		money = PlayerPrefs.GetInt("Money");
		highestLevelCompleted = PlayerPrefs.GetInt("HighestLevel");
		trophyPieceFlags = PlayerPrefs.GetInt("TrophyPieces");

		for(int i = 0; i < 6; ++i)
		{
			upgradeLevels[i] = PlayerPrefs.GetInt("Upgrade" + i.ToString());
		}

		hardMode = (PlayerPrefs.GetInt("HardMode") == 1);
		completedGame = (PlayerPrefs.GetInt("GameCompleted") == 1);
		hardModeCompleted = (PlayerPrefs.GetInt("HardModeCompleted") == 1);

		isGameLoaded = true;

		return true;
	}
}
