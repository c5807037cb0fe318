/*
 * Drives the menu scenes through a Phone object, whose Start, Do and Gui calls take text commands
 * such as press, tap, swipe, key, wait and load and return text lines that the assertions search
 * for sound, scene, label and button entries. Progress is shared through the static
 * ProgressTracker instance. Tests change it directly, call Save, and then Start again to see the
 * menus read it back. WonLevel prepares a saved, completed level with its score, and Number reads
 * a multi-digit value back out of the drawn digit labels.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menus and screens, played through the host from the Menu scene.</summary>
public class MenuTests
{
	/// <summary>The number drawn with digit labels whose top is at y, read left to right.</summary>
	static int Number(string gui, int y)
	{
		// A digit label line has six words: the name at index 1, x at index 2 and top y at index
		// 3. The name's text after its first five letters is the digit. Sorting by x and joining
		// gives, for labels digit1 at x 10 and digit3 at x 30 on the same y, the string "13" and
		// so 13.
		var digits = gui.Split('\n').Select(l => l.Trim().Split(' '))
			.Where(w => w.Length == 6 && w[0] == "label" && w[1].StartsWith("digit") && w[3] == y.ToString())
			.OrderBy(w => int.Parse(w[2])).Select(w => w[1].Substring(5));
		// If no digit label has its top at y, the joined text is empty and int.Parse throws, so a
		// wrong y fails the test instead of reading zero.
		return int.Parse(string.Concat(digits));
	}

	/// <summary>
	/// The static field is read on each use, so after a restart a test sees whichever instance is
	/// current then.
	/// </summary>
	static ProgressTracker Tracker { get { return ProgressTracker.progressTracker; } }

	/// <summary>A started game with a won level, saved as the level itself saves it.</summary>
	static Phone WonLevel(int level, int points, int trophyPoints)
	{
		Phone phone = new Phone();
		// Starting a normal new game resets money, as the main-menu test checks, so the level win
		// below lands on fresh progress.
		phone.Start("press newGameButton", "press normalGameButton");
		Tracker.LevelCompleted(level);
		// Points and trophy points go in separately; the results test shows 120 and 10 drawn apart
		// and summed to 130.
		Tracker.GainHighScoreMoney(points, trophyPoints, level);
		// Saved so that a later Start, which brings back stored progress as the restart test
		// shows, still sees the win.
		Tracker.Save();
		return phone;
	}

	[Fact]
	public void MainMenuStartsGamesAndOpensItsScreens()
	{
		Phone phone = new Phone();
		// With no saved game the continue button is only an inactive label, and a normal new game
		// goes straight to Intro with two beeps and no confirm dialog.
		string first = phone.Start("gui", "press newGameButton", "press normalGameButton");
		Assert.Contains("sound menuMusic", first);
		Assert.Contains("label inactiveContinueButton", first);
		Assert.Contains("sound beep\nsound beep\nscene Intro", first);

		// The game started above is now in progress, so continue is a live button leading to a
		// screen with a shop button.
		phone.Start();
		Assert.Contains("sound beep", phone.Do("press continueButton"));
		Assert.Contains("button shopButton", phone.Gui());
		Assert.Contains("sound boop", phone.Do("press backButton", "press creditsButton"));
		Assert.Contains("label creditsBG", phone.Gui());
		// With a game in progress, a new normal game raises a yes/no dialog, and no returns to the
		// mode choice.
		phone.Do("press smallBackButton", "press newGameButton", "press normalGameButton");
		Assert.Contains("button yesButton", phone.Gui());
		phone.Do("press noButton");
		Assert.Contains("button normalGameButton", phone.Gui());
		// Money is added before confirming so that the reset to zero on yes can be seen.
		Tracker.AcquireMoney(500);
		Assert.Contains("scene Intro", phone.Do("press normalGameButton", "press yesButton"));
		Assert.Equal(0, Tracker.GetMoney());
		// Each remaining check restarts at the Menu scene before pressing its button.
		phone.Start();
		Assert.Contains("scene Trophies", phone.Do("press trophiesButton"));
		phone.Start();
		Assert.Contains("scene Tutorial", phone.Do("press tutorialButton"));
		phone.Start();
		Assert.Contains("scene Shop", phone.Do("press continueButton", "press shopButton"));
		phone.Start();
		Assert.Contains("scene AreaSelect", phone.Do("press continueButton", "press levelSelectButton"));
	}

	[Fact]
	public void BackKeyClosesTheDialogThenTheScreenThenQuits()
	{
		Phone phone = new Phone();
		phone.Start("press newGameButton", "press normalGameButton");
		// This second Start has a saved game, so the same presses open the yes/no dialog, and
		// Escape closes only that dialog, leaving the mode choice.
		phone.Start("wait 2", "press newGameButton", "press normalGameButton", "key Escape");
		Assert.Contains("button normalGameButton", phone.Gui());
		// A second Escape returns to the main menu, and a third on the main menu is reported as
		// quit.
		phone.Do("wait 2", "key Escape");
		Assert.Contains("button creditsButton", phone.Gui());
		Assert.Contains("quit", phone.Do("wait 2", "key Escape"));
	}

	[Fact]
	public void HardModeOpensOnlyOnceTheGameIsComplete()
	{
		// Having won level 25 is not enough: hard mode shows only as an inactive label, and
		// pressing its name finds no button.
		Phone phone = WonLevel(25, 10, 0);
		phone.Start("press newGameButton");
		Assert.Contains("label inactiveHardModeButton", phone.Gui());
		Assert.Contains("no button HardGameButton", phone.Do("press HardGameButton"));
		// Completing LAST_LEVEL, saving and restarting turns it into a pressable button that first
		// shows a tip.
		Tracker.LevelCompleted(ProgressTracker.LAST_LEVEL);
		Tracker.Save();
		phone.Start("press newGameButton", "press HardGameButton");
		Assert.Contains("label hardModeTip", phone.Gui());
		phone.Do("wait 2", "key Escape");
		Assert.DoesNotContain("hardModeTip", phone.Gui());
		Assert.Contains("button normalGameButton", phone.Gui());
		// Pressing the info panel on the tip leads to the yes/no dialog, and yes starts the intro
		// with hard mode set in the tracker.
		phone.Do("press HardGameButton", "press infoPanel");
		Assert.Contains("button noButton", phone.Gui());
		Assert.Contains("scene Intro", phone.Do("press yesButton"));
		Assert.True(Tracker.IsHardMode());
	}

	[Fact]
	public void IntroFadesThroughThreeSlidesToTheFirstLevel()
	{
		Phone phone = new Phone();
		// After 3 seconds slide 0 is shown. Each tap followed by a 4 second wait moves one slide
		// on, and the tap after the third slide beeps and loads level 0.
		phone.Start("press newGameButton", "press normalGameButton", "wait 3");
		Assert.Contains("label background0", phone.Gui());
		phone.Do("tap 240 400", "wait 4");
		Assert.Contains("label text1", phone.Gui());
		string rest = phone.Do("tap 240 400", "wait 4", "tap 240 400", "wait 4");
		Assert.Contains("sound beep", rest);
		Assert.Contains("scene ScrollingLevel 0", rest);

		// A second run lengthens transitionDuration on the live controller, and with longer waits
		// the sequence still ends at level 0.
		phone = new Phone();
		phone.Start("press newGameButton", "press normalGameButton", "wait 3");
		World.Find<IntroController>().transitionDuration = 2;
		Assert.Contains("scene ScrollingLevel 0", phone.Do("tap 240 400", "wait 5", "tap 240 400", "wait 5", "tap 240 400", "wait 3"));
	}

	[Fact]
	public void ResultsCountUpTheLevelAndLeadOn()
	{
		// Trace: 120 points and 10 trophy points are drawn as 120 and 10 and summed to 130. y 408
		// reads 0, and 130 appears again at 546 and 608 under a new high-score banner.
		Phone phone = WonLevel(2, 120, 10);
		// Eight seconds lets the count-up finish before the numbers are read.
		phone.Do("load Results", "wait 8");
		string gui = phone.Gui();
		Assert.Equal(120, Number(gui, 160));
		Assert.Equal(10, Number(gui, 222));
		Assert.Equal(130, Number(gui, 342));
		Assert.Equal(0, Number(gui, 408));
		Assert.Equal(130, Number(gui, 546));
		Assert.Equal(130, Number(gui, 608));
		Assert.Contains("label newHighScoreBanner", gui);
		Assert.Contains("scene Shop", phone.Do("press nextButton"));
		phone.Do("load Results");
		Assert.Contains("scene ScrollingLevel 2", phone.Do("press menuButton"));

		// After the last level, next leads to the End scene instead of the shop.
		phone = WonLevel(ProgressTracker.LAST_LEVEL, 50, 0);
		Assert.Contains("scene End", phone.Do("load Results", "wait 1", "press nextButton"));
	}

	[Fact]
	public void ShopSellsUpgradesItsMoneyCovers()
	{
		// With 150 money, the bomb item shows its description and a price of 100 at y 720 beside
		// the balance at y 280. Buying drops the balance to 50, marks the upgrade and turns the
		// purchase button inactive.
		Phone phone = WonLevel(0, 150, 0);
		phone.Do("load Shop", "press bombItem");
		string gui = phone.Gui();
		Assert.Contains("label description0", gui);
		Assert.Equal(100, Number(gui, 720));
		Assert.Equal(150, Number(gui, 280));
		phone.Do("press purchaseButton");
		gui = phone.Gui();
		Assert.Equal(50, Number(gui, 280));
		Assert.Contains("label upgradeMarkerLabel", gui);
		Assert.Contains("label inactivePurchaseButton", gui);
		// Pressing the selected item again deselects it and hides its description.
		phone.Do("press bombItem");
		Assert.DoesNotContain("description0", phone.Gui());
		Assert.Contains("scene Menu", phone.Do("press menuButton"));
		// The upgrade level is read after a restart, so it proves the purchase was stored. The
		// shop's next button then leads to level 1, after won level 0.
		phone.Start("press continueButton", "press shopButton");
		Assert.Equal(1, Tracker.GetUpgradeLevel(ProgressTracker.UpgradeType.BOMB));
		Assert.Contains("scene ScrollingLevel 1", phone.Do("press nextButton"));
	}

	[Fact]
	public void LevelSelectUnlocksUpToTheNextLevel()
	{
		// With level 1 won, the selector opens at position 2 and draws four lock overlays.
		Phone phone = WonLevel(1, 40, 0);
		phone.Do("load AreaSelect", "wait 1");
		Assert.Equal(2f, World.Find<AreaSelectMenu>().scrollPosition);
		string gui = phone.Gui();
		Assert.Equal(4, gui.Split('\n').Count(l => l.StartsWith("label lockOverlay")));
		// A downward swipe scrolls past 2, and after a long wait the position rests on a whole
		// number.
		phone.Do("swipe 450 200 450 600 0.5", "wait 120");
		AreaSelectMenu menu = World.Find<AreaSelectMenu>();
		Assert.True(menu.scrollPosition > 2);
		Assert.Equal(System.Math.Round(menu.scrollPosition), menu.scrollPosition);
		// An upward swipe returns to 0, where the 40 points won are drawn at y 220.
		phone.Do("swipe 450 700 450 100 0.5", "wait 1");
		Assert.Equal(0f, menu.scrollPosition);
		Assert.Equal(40, Number(phone.Gui(), 220));
		// A tap on a locked entry only plays a swish; a tap at y 300 opens level 1.
		string locked = phone.Do("tap 200 700", "wait 1");
		Assert.Contains("sound swish", locked);
		Assert.DoesNotContain("ScrollingLevel", locked);
		Assert.Contains("scene ScrollingLevel 1", phone.Do("tap 200 300", "wait 1"));
		phone.Do("load AreaSelect");
		Assert.Contains("scene Menu", phone.Do("press backButton"));
	}

	[Fact]
	public void TrophyRoomShowsEarnedTrophiesAndLocksTheRest()
	{
		Phone phone = WonLevel(0, 10, 0);
		// Pieces 5 to 9 complete one trophy. The room opens on trophy 0, still locked, and the
		// right arrow moves to trophy 1, now unlocked.
		for (int piece = 5; piece < 10; piece++) Tracker.AcquireTrophyPiece(piece);
		phone.Do("load Trophies", "wait 1");
		Assert.Contains("texture lock", phone.Gui());
		TrophyController room = World.Find<TrophyController>();
		// On a locked trophy the info panel does nothing: no down arrow appears and the transition
		// stays Hidden.
		Assert.DoesNotContain("label downArrow", phone.Do("press infoPanel", "gui"));
		Assert.Equal(TrophyController.TransitionState.Hidden, room.transitionState);
		phone.Do("press rightArrowStyle", "wait 2");
		Assert.Equal(1, room.displayedTrophy);
		string shown = phone.Gui();
		Assert.DoesNotContain("texture lock", shown);
		Assert.Contains("label downArrow", shown);
		Assert.Equal(0.5f, room.trophyLight.intensity, 2);
		Assert.Contains("sound swish", phone.Do("press infoPanel", "wait 1"));
		Assert.Contains("label description", phone.Gui());
		Quaternion before = room.trophies[1].transform.rotation;
		// A horizontal swipe turns the shown trophy model.
		phone.Do("swipe 100 600 300 600 0.3");
		Assert.NotEqual(before.eulerAngles, room.trophies[1].transform.rotation.eulerAngles);
		phone.Do("press leftArrowStyle", "wait 2");
		Assert.Equal(0, room.displayedTrophy);
		// Both Escape and the back button return to the Menu scene.
		Assert.Contains("scene Menu", phone.Do("key Escape"));
		phone.Do("press trophiesButton");
		Assert.Contains("scene Menu", phone.Do("press backButton"));
	}

	[Fact]
	public void EndShowsTheHardModeTextThenTheCredits()
	{
		// After the last level, End shows text2 first, and a panel press moves to another text
		// label. A second press loads Menu with the credits open.
		Phone phone = WonLevel(ProgressTracker.LAST_LEVEL, 10, 0);
		phone.Do("load End", "wait 4");
		Assert.Contains("label text2", phone.Gui());
		phone.Do("press panel", "wait 2");
		// Removing text2 makes this pass only when some other text label is drawn.
		Assert.Contains("label text", phone.Gui().Replace("text2", ""));
		string last = phone.Do("press panel", "wait 1");
		Assert.Contains("scene Menu", last);
		Assert.Contains("label creditsBG", phone.Gui());
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		Phone phone = new Phone();
		phone.Start("press newGameButton", "press normalGameButton");
		// Trace: 300 money less the first HP upgrade of 200 leaves 100. After Save and a fresh
		// Start, money, upgrade level, trophy piece 3 and highest level 4 all read back, and
		// continue is a button.
		Tracker.AcquireMoney(300);
		Tracker.BuyUpgrade((int)ProgressTracker.UpgradeType.HP);
		Tracker.AcquireTrophyPiece(3);
		Tracker.LevelCompleted(4);
		Tracker.Save();
		phone.Start();
		Assert.Contains("button continueButton", phone.Gui());
		Assert.Equal(100, Tracker.GetMoney());
		Assert.Equal(1, Tracker.GetUpgradeLevel(ProgressTracker.UpgradeType.HP));
		Assert.True(Tracker.IsTrophyPieceAcquired(3));
		Assert.Equal(4, Tracker.GetHighestLevelCompleted());
	}
}
