/*
 * Maps scene names to their builders. Names lists eight menu scenes and one "ScrollingLevel n" for
 * each level from 0 to ProgressTracker.LAST_LEVEL. Build adds the main camera to every scene and
 * then fills the scene by name; level scenes are parsed for their number and built as back-view,
 * boss or normal levels by number mod 7. Small helpers make the named objects, components,
 * textures, styles and sound groups that all builders share.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenes' contents: the objects, components and field values each scene's scripts read, with
/// blank placeholder art and named placeholder clips. Scene data only; the game's behaviour is in src/.
/// </summary>
public static partial class Scenes
{
	public static List<string> Names()
	{
		List<string> names = new List<string> { "Menu", "Intro", "Tutorial", "Trophies", "AreaSelect", "Shop", "Results", "End" };
		// The upper bound is inclusive.
		for (int n = 0; n <= ProgressTracker.LAST_LEVEL; n++)
			names.Add("ScrollingLevel " + n);
		return names;
	}

	public static void Build(string name)
	{
		MainCamera();
		switch (name)
		{
			case "Menu": Menu(); break;
			case "Intro": Intro(); break;
			case "Results": Results(); break;
			case "Shop": Shop(); break;
			case "AreaSelect": AreaSelect(); break;
			case "Trophies": Trophies(); break;
			case "End": Add<EndController>("End"); break;
			case "Tutorial": Tutorial(); break;
			default:
				// Any other name is treated as a level, so a name without this prefix throws from
				// Substring or int.Parse.
				int number = int.Parse(name.Substring("ScrollingLevel ".Length));
				// Place 6 is a back view, place 5 a boss and places 0 to 4 normal: 12 is a boss,
				// 13 a back view and 14 normal.
				if (number % 7 == 6) BackViewLevel(number);
				else if (number % 7 == 5) BossLevel(number);
				else NormalLevel(number);
				break;
		}
	}

	static GameObject Obj(string name, Vector3 position, Transform parent = null, bool rendered = false)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		// The parent is set first; position is a world position, so the object lands at the given
		// point whatever its parent.
		go.transform.position = position;
		if (rendered) go.AddComponent<Renderer>();
		return go;
	}

	static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

	/// <summary>
	/// Textures default to 64 by 64 and carry only a name.
	/// </summary>
	static Texture2D Tex(string name, int width = 64, int height = 64) { return new Texture2D(width, height) { name = name }; }

	static GUIStyle[] Styles(string prefix, int count)
	{
		GUIStyle[] styles = new GUIStyle[count];
		for (int i = 0; i < count; i++) styles[i] = new GUIStyle { name = prefix + i };
		return styles;
	}

	static Texture2D[] Textures(string prefix, int count)
	{
		Texture2D[] textures = new Texture2D[count];
		for (int i = 0; i < count; i++) textures[i] = Tex(prefix + i);
		return textures;
	}

	/// <summary>Orthographic, looking down: x from -4.8 to 4.8 and z from -8 to 8, +z screen-down, +x screen-left.</summary>
	static void MainCamera()
	{
		Camera camera = Add<Camera>("Main Camera");
		camera.orthographicSize = 8;
		// An orthographic size of 8 shows z from -8 to 8; on the 480 by 800 screen, the width is 8
		// × 480 / 800 = 4.8 on each side.
		camera.transform.position = new Vector3(0, 20, 0);
		camera.transform.rotation = Quaternion.Euler(90, 180, 0);
	}

	static SoundGroup Group(Transform parent, string name, params string[] clips)
	{
		GameObject go = Obj(name, Vector3.zero, parent);
		go.AddComponent<AudioSource>();
		SoundGroup group = go.AddComponent<SoundGroup>();
		group.clips = new AudioClip[clips.Length];
		// Each clip is a new AudioClip carrying only its name.
		for (int i = 0; i < clips.Length; i++) group.clips[i] = new AudioClip { name = clips[i] };
		return group;
	}

	static void Menu()
	{
		Add<ProgressTracker>("ProgressTracker");
		GameObject sound = new GameObject("SoundManager");
		SoundManager manager = sound.AddComponent<SoundManager>();
		Transform t = sound.transform;
		// Each group is a child of the sound manager with its own AudioSource.
		manager.menuClickSounds = Group(t, "menuClicks", "beep", "boop", "swish");
		manager.enemyDeathSounds = Group(t, "enemyDeaths", "enemyDeath");
		manager.enemyArmorBreaks = Group(t, "armorBreaks", "armorBreak");
		manager.trophyPickup = Group(t, "trophyPickup", "trophy");
		manager.playerSounds = Group(t, "playerSounds", "cannon", "lightning", "bomb", "shield", "death", "respawn", "hit");
		manager.playerLightning = Group(t, "playerLightning", "zap");
		manager.playerEngineLoops = Group(t, "engineLoops", "drone", "running");
		manager.playerShieldLoop = Group(t, "shieldLoop", "shieldHum");
		manager.playerShieldHit = Group(t, "shieldHit", "shieldHit");
		manager.bossHits = Group(t, "bossHits", "bossHit");
		manager.bossAttacks = Group(t, "bossAttacks", "bossShot", "bossBomb");
		manager.bossDeath = Group(t, "bossDeath", "bossDeath");
		manager.musicTracks = Group(t, "music", "menuMusic", "levelMusic");
		Add<MainMenu>("MainMenu");
	}

	static void Intro()
	{
		IntroController intro = Add<IntroController>("Intro");
		intro.backgrounds = Styles("background", 3);
		intro.texts = Styles("text", 3);
	}

	static void Results()
	{
		ResultsScreen results = Add<ResultsScreen>("Results");
		// Ten styles, digit0 to digit9.
		results.numberLabels = Styles("digit", 10);
		results.backViewResultsTexture = Tex("backViewResults");
	}

	static void Shop()
	{
		ShopMenu shop = Add<ShopMenu>("Shop");
		string[] items = { "bombItem", "cannonItem", "lightningItem", "shieldItem", "hpItem", "livesItem" };
		shop.storeItems = new GUIStyle[items.Length];
		for (int i = 0; i < items.Length; i++) shop.storeItems[i] = new GUIStyle { name = items[i] };
		shop.descriptionLabels = Styles("description", 6);
		shop.numberLabels = Styles("digit", 10);
	}

	static void AreaSelect()
	{
		AreaSelectMenu menu = Add<AreaSelectMenu>("AreaSelect");
		// 27 textures, named area0 to area26.
		menu.areaNameTextures = Textures("area", 27);
		menu.numberLabels = Styles("digit", 10);
		menu.backArrowOffset = new Vector2(0.85f, 0.9f);
		menu.backArrowDimensions = new Vector2(0.15f, 0.1f);
	}

	static void Trophies()
	{
		TrophyController trophies = Add<TrophyController>("Trophies");
		trophies.trophies = new GameObject[9];
		// Every trophy starts at x 7, the same point as leftOffscreen.
		for (int i = 0; i < 9; i++) trophies.trophies[i] = Obj("trophy" + i, new Vector3(7, 0, 0), null, true);
		trophies.leftOffscreenPoint = Obj("leftOffscreen", new Vector3(7, 0, 0)).transform;
		trophies.onScreenPoint = Obj("onScreen", Vector3.zero).transform;
		trophies.rightOffscreenPoint = Obj("rightOffscreen", new Vector3(-7, 0, 0)).transform;
		trophies.trophyLight = Add<Light>("trophyLight");
		// The light starts with zero intensity.
		trophies.trophyLight.intensity = 0;
		trophies.lockTexture = Tex("lock", 128, 128);
		trophies.trophyDescriptions = Textures("trophyDescription", 9);
		Add<TrophyMenu>("TrophyMenu");
	}
}
