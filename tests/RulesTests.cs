/*
 * Checks rules that need no scene: animation frame order, texture placement, collision in screen
 * pixels, screen bounds, player hit tests, progress arithmetic, swipe measures and digit
 * splitting. Most tests call World.Fresh, build objects with World.Add or new GameObject, and call
 * Engine.Step to advance a frame before reading results. Trackers made by the Tracker helper start
 * a normal new game first, so each progress test begins from empty progress.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on that need no scene.</summary>
public class RulesTests
{
	/// <summary>
	/// Collects each distinct frame the controller shows, stepping up to 200 times until count
	/// frames are seen. A clip that stops early returns fewer, so a plain 0 to 2 clip asked for 5
	/// yields only 0, 1, 2.
	/// </summary>
	static List<int> Frames(AnimationClip2D clip, int count, AnimationController controller = null)
	{
		if (controller == null)
		{
			World.Fresh();
			GameObject go = new GameObject("sprite");
			go.AddComponent<Renderer>();
			controller = go.AddComponent<AnimationController>();
		}
		Engine.Step();
		controller.PlayAnimation(clip);
		List<int> seen = new List<int> { controller.currentAnimation.GetCurrentFrame() };
		for (int i = 0; i < 200 && seen.Count < count; i++)
		{
			Engine.Step();
			// A frame is recorded only when it differs from the last, so a frame held over several
			// steps counts once.
			if (controller.currentFrame != seen[seen.Count - 1]) seen.Add(controller.currentFrame);
		}
		return seen;
	}

	[Fact]
	public void AnimationClipsStepAsTheirStyleSays()
	{
		Assert.Equal(new[] { 0, 1, 2 }, Frames(new AnimationClip2D(0, 2), 5));
		AnimationClip2D loop = new AnimationClip2D(0, 2) { animationStyle = AnimationClip2D.AnimationStyle.Loop };
		Assert.Equal(new[] { 0, 1, 2, 0, 1 }, Frames(loop, 5));
		// Oscillate bounces 0, 1, 2, 1, 0, 1. A reversed clip starts at 2 and, without Loop, stops
		// at 0. A reversed bounce runs 2 down to 0 and back up.
		AnimationClip2D bounce = new AnimationClip2D(0, 2) { animationStyle = AnimationClip2D.AnimationStyle.Oscillate };
		Assert.Equal(new[] { 0, 1, 2, 1, 0, 1 }, Frames(bounce, 6));
		AnimationClip2D reversed = new AnimationClip2D(0, 2) { isReversed = true };
		Assert.Equal(new[] { 2, 1, 0 }, Frames(reversed, 5));
		AnimationClip2D reversedBounce = new AnimationClip2D(0, 2) { isReversed = true, animationStyle = AnimationClip2D.AnimationStyle.Oscillate };
		Assert.Equal(new[] { 2, 1, 0, 1, 2, 1, 0 }, Frames(reversedBounce, 7));
	}

	[Fact]
	public void AnimationControllerPlacesGridAndCustomFrames()
	{
		World.Fresh();
		GameObject go = new GameObject("sprite");
		go.AddComponent<Renderer>();
		AnimationController grid = go.AddComponent<AnimationController>();
		grid.PlayAnimation(new AnimationClip2D(4, 4));
		Engine.Step();
		Assert.Equal(1f / 3, go.renderer.material.mainTextureOffset.x, 3);
		Assert.Equal(1f / 3, go.renderer.material.mainTextureOffset.y, 3);

		// The clip's custom order 2, 0, 1 picks from the controller's rects. The last frame shown
		// is index 1, so offset and scale match the second rect, (0.5, 0) and (0.5, 0.25).
		AnimationClip2D custom = new AnimationClip2D(3);
		custom.customFrames = new[] { 2, 0, 1 };
		GameObject other = new GameObject("custom");
		other.AddComponent<Renderer>();
		AnimationController rects = other.AddComponent<AnimationController>();
		rects.useCustomFrames = true;
		rects.customFrames = new[] { new Rect(0, 0, 0.5f, 0.5f), new Rect(0.5f, 0, 0.5f, 0.25f), new Rect(0.25f, 0.75f, 0.25f, 0.25f) };
		Assert.Equal(new[] { 2, 0, 1 }, Frames(custom, 3, rects));
		World.Near(new Vector2(0.5f, 0), other.renderer.material.mainTextureOffset);
		World.Near(new Vector2(0.5f, 0.25f), other.renderer.material.mainTextureScale);
		// After one more step, frames counts 3, one for each custom rect.
		Engine.Step();
		Assert.Equal(3, rects.frames);
	}

	/// <summary>
	/// Adds a collision component and sets its world radius and position. Tests step the engine
	/// before reading its screen values.
	/// </summary>
	static T Shape<T>(string name, float worldRadius, Vector3 position) where T : BaseCollisionInfo
	{
		T shape = World.Add<T>(name);
		shape.worldRadius = worldRadius;
		shape.transform.position = position;
		return shape;
	}

	[Fact]
	public void CollisionShapesMeasureInScreenPixels()
	{
		World.Fresh();
		BaseCollisionInfo circle = Shape<BaseCollisionInfo>("circle", 1, Vector3.zero);
		LineCollisionInfo line = Shape<LineCollisionInfo>("line", 0.5f, Vector3.zero);
		line.transform.localScale = new Vector3(1, 1, 4);
		Engine.Step();
		circle.Center = new Vector2(240, 400);
		// A world radius of 1 comes out as 50 screen pixels. A point at 289.9 hits and one at 290
		// misses, so the boundary is exclusive. Circle checks add radii: 50 + 30 = 80, so a centre
		// 79 away hits and one 81 away misses.
		Assert.Equal(50f, circle.radius, 2);
		Assert.True(circle.ToPointCollision(new Vector2(289.9f, 400)));
		Assert.False(circle.ToPointCollision(new Vector2(290, 400)));
		Assert.True(circle.ToCircleCollision(new Vector2(240, 479), 30));
		Assert.False(circle.ToCircleCollision(new Vector2(240, 481), 30));
		Assert.True(circle.ToLineCollision(new Vector2(0, 440), new Vector2(480, 440), 0));
		// The segment ending at x 100 lies about 152 pixels from the centre at its nearest end,
		// beyond 50 + 5.
		Assert.False(circle.ToLineCollision(new Vector2(0, 460), new Vector2(100, 460), 5));

		// A z scale of 4 spans 200 pixels, from y 300 to 500 around the centre, with a half-width
		// of 25 pixels. x 264 hits and 266 misses. The ends are rounded, so y 276 hits and 274
		// misses.
		World.Near(new Vector2(240, 300), line.startPoint);
		World.Near(new Vector2(240, 500), line.endPoint);
		Assert.True(line.ToPointCollision(new Vector2(264, 400)));
		Assert.False(line.ToPointCollision(new Vector2(266, 400)));
		Assert.True(line.ToPointCollision(new Vector2(240, 276)));
		Assert.False(line.ToPointCollision(new Vector2(240, 274)));
		Assert.True(line.ToLineCollision(new Vector2(200, 520), new Vector2(280, 520), 0));
		Assert.True(line.ToLineCollision(new Vector2(100, 400), new Vector2(380, 400), 0));
		Assert.False(line.ToLineCollision(new Vector2(100, 600), new Vector2(380, 600), 0));
		// A circle of 30 at x 300 is 60 from the line, beyond 25 + 30 = 55.
		Assert.False(line.ToCircleCollision(new Vector2(300, 400), 30));
	}

	[Fact]
	public void ScreenBoundsTellWhatLiesOffTheScreen()
	{
		World.Fresh();
		ScreenBounds bounds = World.Add<ScreenBounds>("bounds");
		bounds.inGameMarker1 = new GameObject("marker1").transform;
		bounds.inGameMarker2 = new GameObject("marker2").transform;
		// Markers at x ±4.8 and z ±8 give a 9.6 by 16 field. A margin widens the allowed range, so
		// z 8.4 with margin 0.5 is inside, while 8.6 is outside at either end.
		bounds.inGameMarker1.position = new Vector3(4.8f, 0, -8);
		bounds.inGameMarker2.position = new Vector3(-4.8f, 0, 8);
		Engine.Step();
		Assert.False(bounds.IsPositionOffscreen(new Vector3(1, 0, 7)));
		Assert.True(bounds.IsPositionOffscreen(new Vector3(1, 0, 9)));
		Assert.False(bounds.IsPositionOffscreen(new Vector3(1, 0, 8.4f), 0.5f));
		Assert.True(bounds.IsPositionOffscreen(new Vector3(1, 0, 8.6f), 0.5f));
		Assert.True(bounds.IsPositionOffscreen(new Vector3(1, 0, -8.6f), 0.5f));
		World.Near(new Vector2(9.6f, 16), bounds.GetGameDimensions());
	}

	[Fact]
	public void CompositeCollisionAsksOnlyItsCollidableParts()
	{
		World.Fresh();
		// The parts land 100 pixels either side of the composite centre at 240, so left sits at
		// 140 with a 50-pixel radius. The centre itself, 100 from each part, hits neither.
		BaseCollisionInfo left = Shape<BaseCollisionInfo>("left", 1, new Vector3(2, 0, 0));
		BaseCollisionInfo right = Shape<BaseCollisionInfo>("right", 1, new Vector3(-2, 0, 0));
		CompositeCollision zone = World.Add<CompositeCollision>("zone");
		CompositeCollision empty = World.Add<CompositeCollision>("empty");
		zone.collisionAreas = new BaseCollisionInfo[] { left, right };
		Engine.Step();
		zone.Center = new Vector2(240, 400);
		empty.Center = new Vector2(240, 400);
		World.Near(new Vector2(140, 400), left.Center);
		Assert.True(zone.ToPointCollision(new Vector2(150, 400)));
		// The circle at 360 is 20 from right's centre at 340, inside 50 + 30.
		Assert.True(zone.ToCircleCollision(new Vector2(360, 400), 30));
		Assert.False(zone.ToPointCollision(new Vector2(240, 400)));
		right.collidable = false;
		// Once right is not collidable, a line straight through its centre misses, and left at 140
		// is too far away.
		Assert.False(zone.ToLineCollision(new Vector2(340, 0), new Vector2(340, 800), 5));
		// A composite with no areas set reports no collision.
		Assert.False(empty.ToPointCollision(new Vector2(240, 400)));
	}

	[Fact]
	public void EnemyManagerTestsThePlayerByScreenDistance()
	{
		World.Fresh();
		EnemyManager manager = World.Add<EnemyManager>("enemies");
		PlayerShip.playerShip = World.Add<PlayerShip>("ship");
		PlayerShip.playerShip.screenPosition = new Vector2(240, 700);
		PlayerShip.playerShip.screenRadius = 30;
		PlayerShip.playerShip.screenRadiusSq = 900;
		// The player's screen values are set directly: with radius 30, a point 29 away hits and
		// one 30 away misses, and a circle of 30 needs centres under 60 apart.
		Assert.True(manager.PointToPlayerCollision(new Vector2(240, 671)));
		Assert.False(manager.PointToPlayerCollision(new Vector2(240, 670)));
		Assert.True(manager.CircleToPlayerCollision(new Vector2(240, 641), 30));
		Assert.False(manager.CircleToPlayerCollision(new Vector2(240, 640), 30));
	}

	static ProgressTracker Tracker()
	{
		World.Fresh();
		World.Add<ProgressTracker>("progress");
		Engine.Step();
		ProgressTracker.progressTracker.OnNewGame(false);
		return ProgressTracker.progressTracker;
	}

	[Fact]
	public void TrophiesCompleteWhenAllTheirPiecesAreIn()
	{
		// Pieces 10 to 14 fill trophy 2 as flags 0x1F, while trophy 5 completes with 23, 24 and
		// 25. Pieces 23 and 25 alone give flags 5, bits 0 and 2, so each piece sets the bit of its
		// place in its trophy.
		ProgressTracker tracker = Tracker();
		for (int piece = 10; piece < 14; piece++) tracker.AcquireTrophyPiece(piece);
		Assert.False(tracker.IsTrophyCompleted(2));
		tracker.AcquireTrophyPiece(14);
		Assert.True(tracker.IsTrophyCompleted(2));
		Assert.Equal(0x1F, tracker.GetTrophyFlags(2));
		tracker.AcquireTrophyPiece(23);
		tracker.AcquireTrophyPiece(25);
		Assert.Equal(5, tracker.GetTrophyFlags(5));
		tracker.AcquireTrophyPiece(24);
		Assert.True(tracker.IsTrophyCompleted(5));
		// Piece 30 is not stored. Trophy 7 completes on finishing LAST_LEVEL rather than from
		// pieces, and trophy 8 stays open.
		tracker.AcquireTrophyPiece(30);
		Assert.False(tracker.IsTrophyPieceAcquired(30));
		Assert.False(tracker.IsTrophyCompleted(7));
		tracker.LevelCompleted(ProgressTracker.LAST_LEVEL);
		Assert.True(tracker.IsTrophyCompleted(7));
		Assert.False(tracker.IsTrophyCompleted(8));
	}

	[Fact]
	public void UpgradesCostMoreEachLevelAndStopAtThree()
	{
		ProgressTracker tracker = Tracker();
		int bomb = (int)ProgressTracker.UpgradeType.BOMB, hp = (int)ProgressTracker.UpgradeType.HP;
		// Trace from the balance: bomb buys cost 100 then 300, leaving 550 of 950, with 500 next.
		// HP buys cost 200 then 300, leaving 50, so a third bomb at 500 is refused. With 10050, HP
		// takes one more step at 400 to reach level 3, and further buys are ignored.
		Assert.Equal(200, tracker.GetUpgradeCost(hp));
		tracker.AcquireMoney(950);
		tracker.BuyUpgrade(bomb);
		tracker.BuyUpgrade(bomb);
		Assert.Equal(500, tracker.GetUpgradeCost(bomb));
		Assert.Equal(550, tracker.GetMoney());
		tracker.BuyUpgrade(hp);
		tracker.BuyUpgrade(hp);
		Assert.Equal(50, tracker.GetMoney());
		tracker.BuyUpgrade(bomb);
		Assert.Equal(2, tracker.GetUpgradeLevel(ProgressTracker.UpgradeType.BOMB));
		tracker.AcquireMoney(10000);
		for (int i = 0; i < 3; i++) tracker.BuyUpgrade(hp);
		Assert.Equal(3, tracker.GetUpgradeLevel(hp));
		Assert.Equal(10050 - 400, tracker.GetMoney());
	}

	[Fact]
	public void HighScoresPayOnlyWhatBeatsTheOldBest()
	{
		ProgressTracker tracker = Tracker();
		// Each call pays the amount by which points plus trophy points beat the level's best: 150
		// the first time, then 170 - 150 = 20, then nothing for 100.
		tracker.GainHighScoreMoney(100, 50, 3);
		Assert.Equal(150, tracker.GetMoney());
		tracker.GainHighScoreMoney(120, 50, 3);
		Assert.Equal(170, tracker.GetMoney());
		// The last-completed score reads 150, the best before the latest raise, while the level's
		// own high score is 170.
		Assert.Equal(150, tracker.GetLastCompletedLevelHighScore());
		Assert.Equal(170, tracker.GetLevelHighScore(3));
		tracker.GainHighScoreMoney(100, 0, 3);
		Assert.Equal(170, tracker.GetMoney());
		Assert.Equal(170, tracker.GetLevelHighScore(3));
	}

	[Fact]
	public void SwipeSpeedAndDirectionComeFromItsEnds()
	{
		Swipe swipe = new Swipe(1);
		// With no points the speed is 0. Only the ends count: (0,0) to (300,0) is 300 pixels over
		// 1.5 less the 1 given to the constructor, 0.5 seconds, giving 600. The vector is first
		// point minus last.
		Assert.Equal(0, swipe.GetDirectSpeed());
		swipe.swipePoints.Add(new Vector2(0, 0));
		swipe.swipePoints.Add(new Vector2(100, 400));
		swipe.swipePoints.Add(new Vector2(300, 0));
		swipe.swipeEndTime = 1.5f;
		Assert.Equal(600, swipe.GetDirectSpeed(), 3);
		World.Near(new Vector2(-300, 0), swipe.GetDirectVectorToEnd());
	}

	[Fact]
	public void TextUtilsSplitsNumbersIntoDigits()
	{
		// Zero yields a single 0 digit. GetNumberOfCharacter gives 4 for 1000 but 1 for -25, and
		// three digits are three character widths wide.
		Assert.Equal(new[] { 3, 0, 5 }, TextUtils.GetDigits(305));
		Assert.Equal(new[] { 0 }, TextUtils.GetDigits(0));
		Assert.Equal(4, TextUtils.GetNumberOfCharacter(1000));
		Assert.Equal(1, TextUtils.GetNumberOfCharacter(-25));
		Assert.Equal(3 * TextUtils.characterWidthPercent, TextUtils.GetNumberWidth(999), 5);
	}
}
