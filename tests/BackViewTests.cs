/*
 * Plays the back-view levels through the phone commands and checks the results. The first test
 * covers steering, trophy pickup, death, the shrink back to centre and the results screen. The
 * other two check how an obstacle's colour changes as it rises and passes, and where a safe
 * circle's edge lies for collision.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static World;

/// <summary>The back-view level played through the host.</summary>
public class BackViewTests
{
	[Fact]
	public void SteeringThroughTheSafeZonesCollectsTrophiesAndReachesResults()
	{
		Phone phone = new Phone();
		phone.StartLevel(6);
		BackViewLevel level = Find<BackViewLevel>();
		Assert.Contains("label helperPanel", phone.Gui());
		// The level opens paused behind the helper panel, and the first tap both unpauses it and
		// starts the running and swish sounds.
		Assert.True(level.paused);
		string tapped = phone.Do("tap 240 400");
		Assert.Contains("sound swish", tapped);
		Assert.Contains("sound running", tapped);
		Assert.False(level.paused);
		// Holding the screen centre keeps the ship at x and z near 0 while two points are scored
		// over the 0.9 s hold and 9.3 s wait.
		Assert.Contains("sound drone", phone.Do("hold 240 400 0.9", "wait 9.3"));
		Assert.Equal(2, level.pointsAcquired);
		Vector3 ship = Find<PlayerBack>().transform.position;
		Assert.Equal(0, ship.x, 1);
		Assert.Equal(0, ship.z, 1);
		// Holding at screen point (115, 550) steers toward a trophy, and `look` reports the pickup
		// effect at that same screen point.
		string collected = phone.Do("hold 115 550 1", "wait 0.1", "look", "wait 0.4");
		Assert.Contains("sound trophy", collected);
		Assert.Contains("trophyPickupsEffect(Clone) 115 550", collected);
		phone.Do("hold 240 400 1", "wait 2");
		Assert.Equal(4, level.pointsAcquired);
		Assert.Contains("sound death", phone.Do("hold 240 550 1"));
		Assert.NotEqual(0, Camera.main.transform.position.x);
		PlayerBack player = Find<PlayerBack>();
		// Polls in quarter seconds, at most 100 times (25 s), until the player loses control after
		// the death.
		for (int i = 0; i < 100 && player.controllable; i++) phone.Do("wait 0.25");
		phone.Do("wait 1.3");
		Assert.True(player.transform.localScale.x < 1);
		// After the death the player is shrunk and back at x = z = 0, and the obstacle mask has
		// started to show.
		Assert.Equal(Vector3.zero, new Vector3(player.transform.position.x, 0, player.transform.position.z));
		Assert.True(Find<BackViewObstacleManager>().mask.renderer.material.color.a > 0);
		Assert.Contains("scene Results", phone.Do("wait 3"));
		Assert.Equal("backViewResults", Find<ResultsScreen>().panel.normal.background.name);
		Assert.True(ProgressTracker.progressTracker.IsTrophyPieceAcquired(20));
		// The win records trophy piece 20 and a trophy score of 5.
		Assert.Equal(5, ProgressTracker.progressTracker.GetLastTrophyScore());
	}

	[Fact]
	public void ObstaclesBrightenAsTheyRiseAndFadeOnceTheyPass()
	{
		Phone phone = new Phone();
		phone.StartLevel(13);
		phone.Do("tap 240 400", "wait 6");
		BackViewObstacle first = Find<BackViewObstacleManager>().obstacles[0];
		Color rising = first.renderer.material.color;
		Assert.InRange(rising.r, 0.3f, 0.9f);
		Assert.Equal(1, rising.a);
		phone.Do("wait 4.5");
		Color passed = first.renderer.material.color;
		Assert.Equal(1, passed.r);
		Assert.InRange(passed.a, 0.01f, 0.99f);
	}

	[Fact]
	public void APointOnTheEdgeOfASafeCircleIsOutside()
	{
		Phone phone = new Phone();
		phone.StartLevel(20);
		BackViewObstacle obstacle = Find<BackViewObstacleManager>().obstacles[1];
		// On level 20's second obstacle, x = 1.49 collides and 1.5 does not, which fixes the
		// boundary to within 0.01. (-2.5, 2) collides and (2.5, 3) does not.
		Assert.True(obstacle.IsPointInCollision(new Vector2(1.49f, 0)));
		Assert.False(obstacle.IsPointInCollision(new Vector2(1.5f, 0)));
		Assert.True(obstacle.IsPointInCollision(new Vector2(-2.5f, 2)));
		Assert.False(obstacle.IsPointInCollision(new Vector2(2.5f, 3)));
	}
}
