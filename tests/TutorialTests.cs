/*
 * Drives the tutorial through Phone, which sends text commands to the host and returns only the
 * lines printed since its previous call, so each assertion sees output from its own commands.
 * Phase and weapon state are read from the active TutorialLevelManager. ToShield replays fixed
 * input and expects to start where ToCannon ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The tutorial, started from the main menu.</summary>
public class TutorialTests
{
	/// <summary>
	/// Looked up on every access, so it finds whichever manager is active after a scene change.
	/// </summary>
	static TutorialLevelManager Tutorial { get { return World.Find<TutorialLevelManager>(); } }

	/// <summary>From the menu through the four tips to the cannon phase.</summary>
	static Phone ToCannon()
	{
		Phone phone = new Phone();
		phone.Start("press tutorialButton");
		// Five presses from the tutorial's start reach the Cannon phase, as the first test checks
		// step by step.
		phone.Do("press infoPanel", "press infoPanel", "press infoPanel", "press infoPanel", "press infoPanel");
		return phone;
	}

	static void ToShield(Phone phone)
	{
		// The test after this call expects the Shield phase, so changing these coordinates or
		// timings affects every test that uses it.
		phone.Do("wait 2.2", "swipe 240 700 205 537 0.5", "wait 2.5", "swipe 240 700 275 537 0.5", "wait 2.5");
		phone.Do("wait 2.2", "swipe 180 250 300 250 0.3", "wait 1.5");
		phone.Do("wait 2.2", "tap 240 250", "wait 2");
	}

	[Fact]
	public void TheTutorialTeachesEachWeaponAndReturnsToTheMenu()
	{
		Phone phone = new Phone();
		Assert.Contains("scene Tutorial", phone.Start("press tutorialButton"));
		TutorialLevelManager tutorial = Tutorial;
		Assert.Contains("sound beep", phone.Do("press infoPanel"));
		Assert.True(tutorial.hpPanelHighlight.gameObject.active);
		// The alpha is read before and after a 0.1 s wait, so the highlight must change over time.
		float alpha = tutorial.hpPanelHighlight.renderer.material.color.a;
		phone.Do("wait 0.1");
		Assert.NotEqual(alpha, tutorial.hpPanelHighlight.renderer.material.color.a);
		phone.Do("press infoPanel");
		Assert.False(tutorial.hpPanelHighlight.gameObject.active);
		Assert.True(tutorial.livesPanelHighlight.gameObject.active);
		phone.Do("press infoPanel");
		Assert.Contains("button pauseHighlight", phone.Gui());
		phone.Do("press infoPanel", "press infoPanel");
		Assert.Equal(TutorialLevelManager.TutorialPhase.Cannon, tutorial.tutorialPhase);
		ToShield(phone);
		Assert.Equal(TutorialLevelManager.TutorialPhase.Shield, tutorial.tutorialPhase);
		Assert.Contains("sound shieldHit", phone.Do("wait 3.8", "two 140 600 340 600 1.9", "wait 1"));
		Assert.Equal(TutorialLevelManager.TutorialPhase.Trophy, tutorial.tutorialPhase);
		string trophy = "";
		// Polls at most 20 times, 0.2 s apart, until the look output lists the trophy; if it never
		// does, First below throws.
		for (int i = 0; i < 20 && !trophy.Contains("tutorialTrophy"); i++) trophy = phone.Do("wait 0.2", "look");
		// A look line is read as name, x and y, separated by spaces.
		string[] at = trophy.Split('\n').First(l => l.StartsWith("tutorialTrophy")).Split(' ');
		int x = int.Parse(at[1]), y = int.Parse(at[2]);
		// For a trophy at 240 400, this swipes from 180 400 to 300 420 in 0.2 s.
		Assert.Contains("sound trophy", phone.Do("swipe " + (x - 60) + " " + y + " " + (x + 60) + " " + (y + 20) + " 0.2", "wait 0.5"));
		Assert.Equal(TutorialLevelManager.TutorialPhase.Completed, tutorial.tutorialPhase);
		Assert.Contains("scene Menu", phone.Do("press infoPanel"));
	}

	[Fact]
	public void OnlyThePhasesWeaponIsLive()
	{
		Phone phone = ToCannon();
		Assert.True(Tutorial.cannonController.activated);
		Assert.False(Tutorial.bombController.activated || Tutorial.lightningController.activated || Tutorial.shieldController.activated);
		string tapped = phone.Do("wait 2.2", "tap 165 350", "wait 2", "two 140 600 340 600 1");
		Assert.DoesNotContain("sound bomb", tapped);
		Assert.DoesNotContain("sound shieldHum", tapped);
		Assert.Equal(TutorialLevelManager.TutorialPhase.Cannon, Tutorial.tutorialPhase);
	}

	[Fact]
	public void TheShieldPhaseRepeatsAfterAHit()
	{
		Phone phone = ToCannon();
		ToShield(phone);
		// With no shield raised, the hit keeps the Shield phase and leaves the ship at maxHits.
		Assert.Contains("sound hit", phone.Do("wait 6"));
		Assert.Equal(TutorialLevelManager.TutorialPhase.Shield, Tutorial.tutorialPhase);
		Assert.Equal(PlayerShip.playerShip.maxHits, PlayerShip.playerShip.currentHits);
		Assert.Contains("sound shieldHit", phone.Do("wait 0.7", "two 140 600 340 600 1.9", "wait 1"));
		Assert.Equal(TutorialLevelManager.TutorialPhase.Trophy, Tutorial.tutorialPhase);
	}
}
