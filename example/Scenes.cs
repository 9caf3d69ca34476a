using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of the scenes: builds "main" and "winning" in code from the game's own
/// components, in the order that their Start methods rely on.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Indexed by guy number for body textures and winner sprites, in the same order as the GUI
	/// labels.
	/// </summary>
	static readonly string[] Colours = { "red", "green", "blue", "yellow" };
	static readonly string[] ClipNames = {
		"punch0", "punch1", "punch2", "hit0", "hit1", "hit2", "jump0", "jump1", "jump2",
		"ScoreAPoint", "point", "stomp0", "stomp1", "NewGameMode"
	};

	public static void Register()
	{
		Engine.Register("main", MainScene);
		Engine.Register("winning", WinningScene);
	}

	/// <summary>
	/// position is world space: it is set before parenting, and setting a parent keeps the world
	/// position.
	/// </summary>
	static GameObject Make(string name, GameObject parent, Vector3 position, string tag = "Untagged")
	{
		GameObject go = new GameObject(name) { tag = tag };
		go.transform.position = position;
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static ParticleSystem Effect(string name, float timer)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<AutoDestroy>().Timer = timer;
		return go.AddComponent<ParticleSystem>();
	}

	static void Clip(Animation animation, string name, float length, WrapMode wrapMode)
	{
		// The same name serves as the clip's name and its lookup key.
		animation.AddClip(new AnimationClip { name = name, length = length, wrapMode = wrapMode }, name);
	}

	static void MainScene()
	{
		GameObject audio = new GameObject("AudioManager");
		audio.AddComponent<AudioSource>();
		audio.AddComponent<AudioManager>().clips = ClipNames.Select(n => new AudioClip { name = n }).ToArray();

		// The 20 by 20 tiles sit 0.5 apart from 0 to 9.5, so their middle is 4.75 and their outer
		// edges span 10 (-0.25 to 9.75).
		Box(new GameObject("Arena"), new Vector3(4.75f, 0, 4.75f), new Vector3(10, 1, 10), true);

		for (int x = 0; x < 20; x++) {
			for (int z = 0; z < 20; z++) {
				GameObject tile = Make("Tile", null, new Vector3(x * 0.5f, 0, z * 0.5f), "tile");
				tile.AddComponent<Tile>();
				tile.AddComponent<Renderer>().materials = new[] { new Material { name = "tile" } };
				// The box runs from 0.25 above the tile's origin down to 9.75 below it, so a tile
				// at height 0 has its top face at y 0.25.
				Box(tile, new Vector3(0, -4.75f, 0), new Vector3(0.5f, 10, 0.5f), false);
			}
		}

		// Sorted so the FLAGS children and levelToLoads come in the same order, since GetFiles
		// gives no order. A missing Levels folder throws.
		string[] levels = Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Levels"), "*.txt").OrderBy(f => f).ToArray();
		GameObject flags = new GameObject("FLAGS");
		foreach (string level in levels.Select(Path.GetFileNameWithoutExtension)) {
			GameObject flag = Make(level, flags, Vector3.zero);
			flag.AddComponent<FlagScript>().Level = level;
			// The level prefix picks the extras: KOH_ levels get a hill over the middle, and FB_
			// levels get two goals.
			if (level.StartsWith("KOH_"))
				Box(Make("Hill", flag, new Vector3(4.75f, 1.75f, 4.75f), "hill"), Vector3.zero, new Vector3(2, 1, 2), true);
			if (level.StartsWith("FB_")) {
				for (int team = 0; team < 2; team++) {
					// Goal 0 is at z 0 and goal 1 at z 9.5, the two ends of the tile grid.
					GameObject goal = Make("Goal" + team, flag, new Vector3(4.75f, -0.5f, team * 9.5f));
					Box(goal, Vector3.zero, new Vector3(2, 3, 0.5f), true);
					GoalScript script = goal.AddComponent<GoalScript>();
					script.Team = team;
					script.Level = level;
				}
			}
		}

		WorldLoader loader = new GameObject("WorldLoader").AddComponent<WorldLoader>();
		loader.levelToLoads = levels.Select(f => new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
		loader.materialsToUse = new[] { new Material { name = "moss" }, new Material { name = "cracks" } };

		GameObject buts = Engine.Prefab(Effect("ButsParticle", 1).gameObject);
		GameObject pickup = Engine.Prefab(Effect("PickupCollectSFX", 1).gameObject);
		GameObject ding = Effect("ding", 1).gameObject;
		Clip(ding.AddComponent<Animation>(), "Ding", 1, WrapMode.Once);
		ding.AddComponent<AnimationSpeed>();
		Engine.Prefab(ding);

		for (int i = 0; i < 4; i++) {
			// Guys 0 to 3 start at the corners: (1,1), (8.5,1), (1,8.5), (8.5,8.5).
			GameObject guy = Make("Guy" + i, null, new Vector3(i % 2 == 0 ? 1 : 8.5f, 2, i < 2 ? 1 : 8.5f), "guy");
			guy.transform.localScale = Vector3.one * 0.5f;
			// A radius of 0.5 at scale 0.5 gives a sphere of 0.25 in world units.
			guy.AddComponent<SphereCollider>().radius = 0.5f;
			guy.AddComponent<Rigidbody>().isKinematic = true;
			GameObject mesh = Make("Guy", Make("Model", guy, guy.transform.position), guy.transform.position);
			Animation animation = mesh.AddComponent<Animation>();
			foreach (string clip in new[] { "Idle", "Run", "Jump", "Fall", "GetHit" }) Clip(animation, clip, 1, WrapMode.Loop);
			foreach (string clip in new[] { "Punch1", "Punch2", "Punch3" }) Clip(animation, clip, 0.4f, WrapMode.Once);
			mesh.AddComponent<SkinnedMeshRenderer>().materials = new[] { new Material { name = "body" } };
			GameObject light = Make("Light", guy, guy.transform.position + Vector3.up);
			light.AddComponent<Light>();
			light.AddComponent<LockRotation>();
			GuyScript script = guy.AddComponent<GuyScript>();
			script.Owner = i;
			script.bodyTexture = new Texture { name = Colours[i] };
			script.ButsFreezeTime = 0.1f;
			// Tuned so that a punched guy (7 up) is back down within the 6 s kill credit.
			script.Gravity = 0.1f;
			script.TerminalVelocity = 6;
			script.ButsParticle = buts;
			script.ding = ding;
			script.PickupCollectSFX = pickup;
			script.onFire = Make("Fire", guy, guy.transform.position).AddComponent<ParticleSystem>();
		}

		GameObject gui = new GameObject("GUI");
		// Labels follow Colours, so label i and guy i share a colour.
		foreach (string label in new[] { "RED", "GREEN", "BLUE", "YELLOW" })
			Make("Score", Make(label, gui, Vector3.zero), Vector3.zero).AddComponent<Text>();
		gui.AddComponent<GUI>();

		GameObject main = Make("Main Camera", null, new Vector3(21, 15, 5), "MainCamera");
		main.AddComponent<Camera>().fieldOfView = 60;
		main.AddComponent<CameraScript>().speed = 0.1f;
		GameObject picker = new GameObject("CameraPicker");
		GameObject oculus = Make("OculusCamera", picker, Vector3.zero);
		foreach (string eye in new[] { "LeftEyeAnchor", "RightEyeAnchor" }) Make(eye, oculus, Vector3.zero).AddComponent<Camera>();
		CameraPicker cameraPicker = picker.AddComponent<CameraPicker>();
		cameraPicker.oculusCamera = oculus;
		cameraPicker.normalCamera = main;
		// This sits below the tiles' lowest point (-9.75).
		GameObject lava = Make("Lava", null, new Vector3(4.75f, -12, 4.75f));
		lava.AddComponent<Renderer>().materials = new[] { new Material { name = "lava" } };
		lava.AddComponent<Lava>();

		GameModeManager manager = new GameObject("GameModeManager").AddComponent<GameModeManager>();
		GameObject collectible = Make("Collectible", null, Vector3.zero);
		collectible.transform.localScale = Vector3.one * 0.5f;
		collectible.AddComponent<SphereCollider>().isTrigger = true;
		collectible.AddComponent<CollectibleScript>();
		manager.CollectiblePrefab = Engine.Prefab(collectible);
		GameObject ball = Make("Fussball", null, Vector3.zero, "ball");
		ball.AddComponent<SphereCollider>().radius = 0.5f;
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<BallScript>();
		manager.FussballPrefab = Engine.Prefab(ball);
		manager.FussballExplodePrefab = Engine.Prefab(Effect("FussballExplode", 1).gameObject);
	}

	static void WinningScene()
	{
		GameObject winner = new GameObject("Winner");
		winner.AddComponent<Image>();
		// One sprite per colour, in guy order.
		winner.AddComponent<ChangeImage>().WinnerSprites = Colours.Select(c => new Sprite { name = c }).ToArray();
	}
}
