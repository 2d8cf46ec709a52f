// The example's level scenes (build index 1..GameManagaer.LAST_LEVEL), built in code as
// the engine's scene files would hold them: cameras, managers, UI, prefabs and a few voxel groups.
// Art (sprites, materials, meshes) is blank placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Assets.ProgressBars.Scripts;

public static partial class Scenes
{
	// User layers of the game's tag manager, named by the code (VoxelBlock.TAG, TouchAimScript).
	public const int VOXEL_BLOCK_LAYER = 8;
	/// <summary>
	/// The four user layers take numbers 8 to 11 in a row; BuildLevel builds TouchAimScript's masks
	/// from these numbers, so each must stay equal to the layer its name is registered on.
	/// </summary>
	public const int AIM_NODE_LAYER = 9;
	public const int VECTOR_LINES_LAYER = 10;
	public const int LINES_LAYER = 11;

	/// <summary>The layer names the code looks up, as the game's tag manager holds them.</summary>
	public static void RegisterLayers ()
	{
		// Binds each name the code uses to its number; call this before a scene is built, since
		// the aim node is put on AIM_NODE_LAYER by number while other code refers to the layers by
		// name.
		LayerMask.SetLayerName (VOXEL_BLOCK_LAYER, VoxelBlock.TAG);
		LayerMask.SetLayerName (AIM_NODE_LAYER, LayersAndTags.Tag.AIM_NODE);
		LayerMask.SetLayerName (VECTOR_LINES_LAYER, TouchAimScript.LAYER_VECTOR_LINES);
		LayerMask.SetLayerName (LINES_LAYER, LayersAndTags.Layer.LINES);
	}

	/// <summary>One cube of 3x3x3 voxels of a type, centred at a point.</summary>
	public struct VoxelGroup
	{
		/// <summary>
		/// Position of the middle voxel; BuildVoxelGroup puts the 27 voxels at offsets -1..1 on
		/// each axis, so a group at (-3, 2, 3) fills x -4..-2, y 1..3 and z 2..4.
		/// </summary>
		public Vector3 center;
		public EVoxelBlockType type;

		public VoxelGroup (float x, float y, float z, EVoxelBlockType type)
		{
			center = new Vector3 (x, y, z);
			this.type = type;
		}
	}

	/// <summary>What differs between the example's levels: weapons, points per voxel type, groups.</summary>
	public class LevelSetup
	{
		/// <summary>
		/// The weapons and counts the level starts with, handed to WeaponsManager.weaponsOnLevel.
		/// </summary>
		public WeaponsManager.AvailableWeapon[] weapons;
		/// <summary>
		/// One row per voxel type that earns a weapon; Annihilator.RefreshUI walks these rows and
		/// skips weapons not in `weapons`.
		/// </summary>
		public WeaponsManager.WeaponsInVoxels[] weaponsInVoxels;
		/// <summary>
		/// One cube of voxels per entry, built in array order as VoxelBlocksContainer1, 2, 3.
		/// </summary>
		public VoxelGroup[] groups;
	}

	/// <summary>
	/// A starting stock: `count` of the weapon from the level's start.
	/// </summary>
	static WeaponsManager.AvailableWeapon Weapon (EWeaponType type, int count)
	{
		return new WeaponsManager.AvailableWeapon { weaponType = type, count = count };
	}

	// Destroying `cubes` whole cubes (27 voxels) of the type earns `weapons` of the weapon.
	static WeaponsManager.WeaponsInVoxels Earns (EVoxelBlockType type, int cubes, EWeaponType weapon, float weapons)
	{
		// Each row holds exactly one WeaponPointsCost, so a voxel type earns only one weapon here.
		return new WeaponsManager.WeaponsInVoxels {
			voxelType = type,
			cubesCount = cubes,
			availableWeapons = new[] { new WeaponsManager.WeaponPointsCost { weaponType = weapon, points = weapons } }
		};
	}

	/// <summary>The setup of a level: 1 and 2 their own, every later level level 3's.</summary>
	public static LevelSetup Setup (int level)
	{
		LevelSetup s = new LevelSetup ();
		// Only 1 and 2 have their own case; any other number, 0 and negatives included, takes the
		// default, so Setup(7) gives the same level as Setup(3).
		switch (level) {
		case 1:
			s.weapons = new[] { Weapon (EWeaponType.METEOR, 1) };
			s.weaponsInVoxels = new[] { Earns (EVoxelBlockType.ULTRA_LIGHT, 1, EWeaponType.METEOR, 1) };
			s.groups = new[] {
				new VoxelGroup (-3, 2, 3, EVoxelBlockType.ULTRA_LIGHT),
				new VoxelGroup (3, 2, -3, EVoxelBlockType.ULTRA_LIGHT)
			};
			break;
		case 2:
			s.weapons = new[] { Weapon (EWeaponType.METEOR, 1), Weapon (EWeaponType.SUPERBALL, 1) };
			s.weaponsInVoxels = new[] {
				Earns (EVoxelBlockType.ULTRA_LIGHT, 1, EWeaponType.METEOR, 1),
				Earns (EVoxelBlockType.MEDIUM, 1, EWeaponType.SUPERBALL, 1)
			};
			s.groups = new[] {
				new VoxelGroup (-3, 2, 3, EVoxelBlockType.ULTRA_LIGHT),
				new VoxelGroup (3, 2, -3, EVoxelBlockType.MEDIUM)
			};
			break;
		default:
			// Three groups on the diagonal from (-4, 2, 4) to (4, 2, -4) with the LIGHT one at the
			// centre; the Earns rows name only ULTRA_LIGHT and LIGHT.
			s.weapons = new[] { Weapon (EWeaponType.SUPERBALL, 1), Weapon (EWeaponType.METEOR, 2) };
			s.weaponsInVoxels = new[] {
				Earns (EVoxelBlockType.ULTRA_LIGHT, 1, EWeaponType.METEOR, 1),
				Earns (EVoxelBlockType.LIGHT, 1, EWeaponType.SUPERBALL, 1)
			};
			s.groups = new[] {
				new VoxelGroup (-4, 2, 4, EVoxelBlockType.ULTRA_LIGHT),
				new VoxelGroup (0, 2, 0, EVoxelBlockType.LIGHT),
				new VoxelGroup (4, 2, -4, EVoxelBlockType.MEDIUM)
			};
			break;
		}
		return s;
	}

	/// <summary>
	/// Adds a component whose inspector values must be in place before its Awake, as a scene file
	/// holds them: the object sleeps while the values are set.
	/// </summary>
	public static T Configured<T> (GameObject go, Action<T> set) where T : Component
	{
		// Keeps the object's own active flag, so an object that was already inactive stays
		// inactive when this returns.
		bool active = go.activeSelf;
		// Adding a component to an inactive object holds back its Awake and OnEnable until the
		// object is activated, so `set` runs before them.
		go.SetActive (false);
		T c = go.AddComponent<T> ();
		set (c);
		// Under an inactive parent, such as the Prefabs root, the object stays inactive in the
		// hierarchy even here, and Awake waits until an instantiated copy is activated.
		go.SetActive (active);
		return c;
	}

	public static Material Material (string name)
	{
		// Each call makes a new material on the Standard shader, so no two objects share one, even
		// when they have the same name.
		Material m = new Material (Shader.Find ("Standard"));
		m.name = name;
		return m;
	}

	/// <summary>A mesh object without collider (icons, pointers, effects).</summary>
	static GameObject MeshObj (string name, Transform parent, params Type[] components)
	{
		// The mesh is empty and is named only as a placeholder; no collider is added, so these
		// objects do not block physics or raycasts.
		GameObject go = Obj (name, parent, typeof(MeshFilter), typeof(MeshRenderer));
		Mesh mesh = new Mesh ();
		mesh.name = "Sphere";
		go.GetComponent<MeshFilter> ().sharedMesh = mesh;
		// The material takes the object's name, which tells the placeholder materials apart.
		go.GetComponent<MeshRenderer> ().sharedMaterial = Material (name);
		foreach (Type t in components)
			go.AddComponent (t);
		return go;
	}

	/// <summary>A UI image that takes no pointer (decoration).</summary>
	static Image Picture (string name, Transform parent, Vector2 position, Vector2 size)
	{
		// raycastTarget is switched off so the decoration never catches a pointer meant for a
		// button under or over it.
		Image image = UI (name, parent, position, size, typeof(Image)).GetComponent<Image> ();
		image.raycastTarget = false;
		image.sprite = Sprite (name);
		return image;
	}

	/// <summary>A UI button whose onClick calls `click`, as wired in the scene's inspector.</summary>
	static GameObject ButtonObj (string name, Transform parent, Vector2 position, Vector2 size, UnityAction click)
	{
		// `click` may be null: most callers first add the script whose method handles the click
		// and then add the listener themselves.
		GameObject go = UI (name, parent, position, size, typeof(Image), typeof(Button));
		go.GetComponent<Image> ().sprite = Sprite (name);
		if (click != null)
			go.GetComponent<Button> ().onClick.AddListener (click);
		return go;
	}

	static Text Label (string name, Transform parent, Vector2 position)
	{
		// Every label has the same 40x20 rect; only its position differs.
		Text text = UI (name, parent, position, new Vector2 (40, 20), typeof(Text)).GetComponent<Text> ();
		text.raycastTarget = false;
		return text;
	}

	/// <summary>Digits shown by a NumbersScript: upper and lower slot and the divider.</summary>
	static NumbersScript Numbers (Transform parent, string prefix, Vector2 position)
	{
		// The container is 60x40, and the two slots are 30 wide at x -15 and 15, so together they
		// fill it side by side.
		GameObject numbers = UI (prefix + "Numbers", parent, position, new Vector2 (60, 40));
		GameObject upper = UI (prefix + "UpperNumber", numbers.transform, new Vector2 (-15, 0), new Vector2 (30, 40), typeof(Image), typeof(NumberScript), typeof(UpperNumberScript));
		GameObject lower = UI (prefix + "LowerNumber", numbers.transform, new Vector2 (15, 0), new Vector2 (30, 40), typeof(Image), typeof(NumberScript), typeof(LowerNumberScript));
		upper.GetComponent<Image> ().raycastTarget = false;
		lower.GetComponent<Image> ().raycastTarget = false;
		// Only the empty prefix, used by the level number in BuildLevel, gets the divider; the
		// menu's "GoToLevel" digits have none.
		if (prefix == "")
			Picture ("Divider", numbers.transform, new Vector2 (0, -25), new Vector2 (60, 4));
		NumbersScript script = numbers.AddComponent<NumbersScript> ();
		// Slot i holds the sprite named "digit_" + (i + 1), so `one` gets "digit_1" and `ten` gets
		// "digit_10".
		Sprite[] digits = new Sprite[10];
		for (int i = 0; i < digits.Length; i++)
			digits [i] = Sprite ("digit_" + (i + 1));
		script.one = digits [0];
		script.two = digits [1];
		script.three = digits [2];
		script.four = digits [3];
		script.five = digits [4];
		script.six = digits [5];
		script.seven = digits [6];
		script.eight = digits [7];
		script.nine = digits [8];
		script.ten = digits [9];
		return script;
	}

	/// <summary>A level: build index 1..GameManagaer.LAST_LEVEL.</summary>
	public static void BuildLevel (int level)
	{
		// The setup is read first because the voxel groups and the WeaponsManager below are filled
		// from it.
		LevelSetup setup = Setup (level);

		// Cameras: the main camera orbits its pivot around the level centre.
		GameObject center = Obj ("LevelCenter");
		// The centre is lifted to y 2, the height of the groups' centres in every setup.
		center.transform.position = new Vector3 (0, 2, 0);
		GameObject pivot = Obj ("CameraPivot");
		pivot.transform.position = center.transform.position;
		Camera main = Cameras ();
		// worldPositionStays keeps the camera at (0, 1, -10), the position Cameras gave it, so its
		// local offset from the pivot at (0, 2, 0) is (0, -1, -10).
		main.transform.SetParent (pivot.transform, true);
		main.gameObject.AddComponent<PrismEffects> ();
		CameraTopDownRotator rotator = main.gameObject.AddComponent<CameraTopDownRotator> ();
		rotator.targetInCenter = center.transform;
		// UI pointer events need an EventSystem in the scene; Program.Press calls onClick directly
		// and does not go through it.
		Obj ("EventSystem", null, typeof(EventSystem));

		// Lights: the level's own and the finish lights.
		GameObject levelLights = Obj ("LevelLights");
		Obj ("DirectionalLight", levelLights.transform, typeof(Light));
		levelLights.AddComponent<LightSwitchScript> ();
		GameObject finishLights = Obj ("LevelFinishLights");
		// Two finish lights, at (-6, 8, 0) and (6, 8, 0), both with intensity 2.
		for (int i = 0; i < 2; i++) {
			GameObject light = Obj ("FinishLight" + i, finishLights.transform, typeof(Light));
			light.transform.position = new Vector3 (i == 0 ? -6 : 6, 8, 0);
			light.GetComponent<Light> ().intensity = 2f;
		}
		finishLights.AddComponent<LevelFinishLightsScript> ();
		GameObject logo = Obj ("Logo");
		Obj ("LogoSprite", logo.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer> ().sprite = Sprite ("logo");
		logo.AddComponent<LogoScript> ();

		// The floor, and below it the trigger that counts what falls off the level.
		GameObject floor = GameObject.CreatePrimitive (PrimitiveType.Cube);
		// A unit cube scaled to 24x1x24 and placed at y -0.5 has its top face at y 0 and spans
		// -12..12 on x and z; the lowest voxels, at y 1, stand above it.
		floor.name = "Floor";
		floor.tag = LayersAndTags.Tag.FLOOR;
		floor.transform.position = new Vector3 (0, -0.5f, 0);
		floor.transform.localScale = new Vector3 (24, 1, 24);
		GameObject annihilator = Obj ("Annihilator", null, typeof(BoxCollider));
		annihilator.tag = LayersAndTags.Tag.ANNIHILATOR;
		// The trigger box, 400x2 in area and centred 20 below the floor, spans y -21..-19, so an
		// object that falls off the floor edge passes through it.
		annihilator.transform.position = new Vector3 (0, -20, 0);
		annihilator.GetComponent<BoxCollider> ().size = new Vector3 (400, 2, 400);
		annihilator.GetComponent<BoxCollider> ().isTrigger = true;
		annihilator.AddComponent<Annihilator> ();

		// The voxel groups.
		GameObject blocks = Obj ("BlocksMainContainer");
		// Containers are numbered from 1 in the order of setup.groups.
		for (int i = 0; i < setup.groups.Length; i++)
			BuildVoxelGroup ("VoxelBlocksContainer" + (i + 1), blocks.transform, setup.groups [i]);

		// Prefabs live under an inactive root: Instantiate copies them.
		GameObject prefabs = Obj ("Prefabs");
		// The root goes inactive before any prefab is built under it, so no prefab's Awake or
		// Start runs on the originals; only their Instantiate copies come alive.
		prefabs.SetActive (false);
		// The weapon image prefab is built first because the row and button prefabs keep a
		// reference to it.
		Transform weaponImagePrefab = WeaponImagePrefab (prefabs.transform);
		Transform cubeTypeBlockPrefab = CubeTypeBlockPrefab (prefabs.transform, weaponImagePrefab);
		Transform weaponButtonPrefab = WeaponButtonPrefab (prefabs.transform, weaponImagePrefab);
		Transform forceFieldPrefab = MeshObj ("MeteorForceField", prefabs.transform).transform;
		// MeteorPrefab also places its trail and appear effect prefabs under the same inactive
		// root.
		Transform meteorPrefab = MeteorPrefab (prefabs.transform);

		GameObject assets = Obj ("GameAssetsHolder");
		GameAssetsHolder holder = assets.AddComponent<GameAssetsHolder> ();
		holder.BLOCK_FEATURE_ROTATOR = Sprite ("block_feature_rotator");
		holder.BLOCK_FEATURE_MOVER = Sprite ("block_feature_mover");
		holder.CONNECTOR_TYPE_DOT = Sprite ("connector_dot");
		holder.CONNECTOR_TYPE_SQUARE = Sprite ("connector_square");
		holder.CONNECTOR_TYPE_X = Sprite ("connector_x");
		holder.cubeTypeBlockPrefab = cubeTypeBlockPrefab;
		holder.voxelBlockGravitableMaterial = Material ("voxel_gravitable");
		// Both pointers are built by the same helper and differ only in name and script.
		holder.aimPointerPrefab = PointerPrefab ("AimPointer", prefabs.transform, typeof(AimPointerScript));
		holder.movePointerPrefab = PointerPrefab ("MovePointer", prefabs.transform, typeof(MovePointerScript));

		// The start screen covers the level and fades out.
		GameObject screen = Canvas ("LevelStartScreen", typeof(CanvasGroup));
		// Order 10 draws this canvas above the menu's 5, so the start screen covers everything
		// while it fades.
		screen.GetComponent<Canvas> ().sortingOrder = 10;
		// The background's size is taken from Screen when the scene is built.
		UI ("Background", screen.transform, Vector2.zero, new Vector2 (Screen.width, Screen.height), typeof(Image));
		UI ("WeaponsInCubes", screen.transform, Vector2.zero, new Vector2 (400, 100), typeof(WeaponsInCubesGenerator));
		screen.AddComponent<CanvasGroupFader> ();
		screen.AddComponent<UICanvasScript> ();
		screen.AddComponent<UILevelStartScreen> ();

		// The level's UI.
		GameObject ui = Canvas ("UICanvas");
		// The manager's 60x40 panel is placed at (-480, 300) from the canvas centre.
		GameObject panel = UI ("WeaponButtonsManager", ui.transform, new Vector2 (-480, 300), new Vector2 (60, 40));
		// The background is made before the manager so Configured can hand it over before the
		// manager's Awake.
		Image background = Picture ("BackgroundVertical", panel.transform, Vector2.zero, new Vector2 (80, 40));
		Configured<WeaponButtonsManager> (panel, m => {
			m.weaponButtonPrefab = weaponButtonPrefab;
			m.backgroundVertical = background;
		});
		// The rewind button gets its script added after its Button and Image exist.
		GameObject rewind = UI ("RewindButton", ui.transform, new Vector2 (560, -300), new Vector2 (80, 80), typeof(Image), typeof(Button));
		rewind.GetComponent<Image> ().sprite = Sprite ("rewind");
		rewind.AddComponent<RewindButtonScript> ();
		GameObject menuButton = UI ("MenuUIButton", ui.transform, new Vector2 (580, 320), new Vector2 (60, 60), typeof(Image), typeof(Button));
		menuButton.AddComponent<MenuUIButtonScript> ();
		UI ("TopDownButton", ui.transform, new Vector2 (-580, -300), new Vector2 (80, 80), typeof(Image), typeof(TopDownButtonScript));
		// No listener is passed here: the script must exist before its NextLevel method can be
		// wired.
		GameObject next = ButtonObj ("GoToNextLevelButton", ui.transform, new Vector2 (420, -300), new Vector2 (120, 80), null);
		GoToNextLevelButtonScript nextScript = next.AddComponent<GoToNextLevelButtonScript> ();
		next.GetComponent<Button> ().onClick.AddListener (nextScript.NextLevel);
		GameObject levelNumber = UI ("LevelNumber", ui.transform, new Vector2 (0, 320), new Vector2 (60, 60));
		// The empty prefix gives the level number its divider.
		Numbers (levelNumber.transform, "", Vector2.zero);
		levelNumber.AddComponent<LevelNumberChangerScript> ();
		levelNumber.AddComponent<LevelNumberStartScript> ();
		// Only level 1 gets the finger tutorial.
		if (level == 1)
			BuildTutorial (ui.transform);

		BuildMenu ();

		// The managers.
		Obj ("TimeKeeper", null, typeof(TimeKeeper));
		Obj ("SolutionManager", null, typeof(SolutionManager));
		// The weapons manager receives the meteor and force field prefabs and this level's weapons
		// before its Awake runs.
		Configured<WeaponsManager> (Obj ("WeaponsManager"), m => {
			m.meteorPrefab = meteorPrefab;
			m.meteorForceFieldPrefab = forceFieldPrefab;
			m.weaponsOnLevel = setup.weapons;
			m.weaponsInVoxelsSetup = setup.weaponsInVoxels;
		});
		Obj ("UIScript", null, typeof(UIScript));
		TouchAimScript touch = Obj ("TouchAimScript", null, typeof(TouchAimScript)).GetComponent<TouchAimScript> ();
		touch.aimLineMaterial = Material ("aim_line");
		touch.aimLineTexture = new Texture2D (1, 1);
		touch.touchLineMaterial = Material ("touch_line");
		touch.touchLineTexture = new Texture2D (1, 1);
		// Bits 8 and 9 give 256 + 512 = 768, so aim rays hit voxels and aim nodes; the voxel mask
		// is 256 alone, and a mask of 0 matches no layer.
		touch.aimNodesMask = (1 << VOXEL_BLOCK_LAYER) | (1 << AIM_NODE_LAYER);
		touch.voxelBlockMask = 1 << VOXEL_BLOCK_LAYER;
		touch.lineNodesMask = 0;
		Obj ("ConnectionLinesManager", null, typeof(ConnectionLinesManager));
		Obj ("SteamWorks", null, typeof(SteamWorksScript));
		Obj ("SoundTestScene", null, typeof(SoundTestSceneScript));
		// The game manager is the last object created for the level.
		Obj ("GameManager", null, typeof(GameManagaer));
	}

	/// <summary>
	/// A VoxelBlocksContainer of the group's type: 27 voxels under a child object, and the aim node
	/// (a trigger box over the cube) beside them. A movable group is a block root holding that
	/// container and, beside it at the group's centre, the MovableBlockSideContainer.
	/// </summary>
	public static GameObject BuildVoxelGroup (string name, Transform parent, VoxelGroup group, bool movable = false)
	{
		// A movable group is a wrapper: the recursive call builds the plain container under the
		// root, with `movable` left false.
		if (movable) {
			GameObject root = Obj (name, parent);
			root.transform.position = group.center;
			Obj ("MovableBlockSideContainer", root.transform, typeof(MovableBlockSideContainer));
			BuildVoxelGroup ("VoxelBlocksContainer", root.transform, group);
			return root;
		}
		GameObject container = Obj (name, parent);
		// Position is set in world space, so under a movable root at the same centre the inner
		// container ends up at local zero and is not offset twice.
		container.transform.position = group.center;
		GameObject voxels = Obj ("Blocks", container.transform);
		// Three nested loops over -1..1 give 3 × 3 × 3 = 27 voxels.
		for (int x = -1; x <= 1; x++) {
			for (int y = -1; y <= 1; y++) {
				for (int z = -1; z <= 1; z++) {
					GameObject voxel = GameObject.CreatePrimitive (PrimitiveType.Cube);
					voxel.name = "VoxelBlock";
					voxel.tag = VoxelBlock.TAG;
					// Parenting with false makes the offsets below local to the Blocks child,
					// which sits at the container's centre.
					voxel.transform.SetParent (voxels.transform, false);
					voxel.transform.localPosition = new Vector3 (x, y, z);
					voxel.AddComponent<Rigidbody> ();
					voxel.AddComponent<MeshRendererColorScript> ();
					voxel.AddComponent<VoxelBlock> ().animateConnectionLine = true;
				}
			}
		}
		// The aim node sits beside Blocks, not under it, so the voxel children stay separate from
		// the node.
		GameObject aimNode = Obj ("AimNode", container.transform, typeof(BoxCollider), typeof(Rigidbody));
		aimNode.tag = LayersAndTags.Tag.AIM_NODE;
		aimNode.layer = AIM_NODE_LAYER;
		// The voxels span -1.5..1.5 on each axis, so a 3.2 box covers the whole cube with 0.1 to
		// spare on each side.
		aimNode.GetComponent<BoxCollider> ().size = new Vector3 (3.2f, 3.2f, 3.2f);
		aimNode.GetComponent<BoxCollider> ().isTrigger = true;
		// Kinematic and without gravity, the trigger stays where it was put instead of falling
		// with the voxels.
		aimNode.GetComponent<Rigidbody> ().isKinematic = true;
		aimNode.GetComponent<Rigidbody> ().useGravity = false;
		aimNode.AddComponent<AimNode> ();
		// The container script comes last, with its type set before Awake, so by then its voxels
		// and aim node already exist under it.
		Configured<VoxelBlocksContainer> (container, c => c.type = group.type);
		return container;
	}

	/// <summary>The ball the weapons manager fires (meteor, superball), with its trails and effect.</summary>
	static Transform MeteorPrefab (Transform prefabs)
	{
		// A primitive sphere comes with its own collider, unlike the MeshObj pieces.
		GameObject meteor = GameObject.CreatePrimitive (PrimitiveType.Sphere);
		meteor.name = "Meteor";
		meteor.tag = LayersAndTags.Tag.METEOR;
		meteor.transform.SetParent (prefabs, false);
		// Scale 3 gives the ball a diameter of 3, the width of a voxel group.
		meteor.transform.localScale = Vector3.one * 3;
		// Gravity is off on the ball.
		meteor.AddComponent<Rigidbody> ().useGravity = false;
		meteor.AddComponent<MeshRendererColorScript> ();
		Meteor script = meteor.AddComponent<Meteor> ();
		// Each trail is a separate prefab under the same inactive root, not a child of the meteor.
		script.trailPrefabNormal = TrailPrefab ("TrailNormal", prefabs);
		script.trailPrefabSuperBall = TrailPrefab ("TrailSuperBall", prefabs);
		script.trailPrefabForceFieldBall = TrailPrefab ("TrailForceFieldBall", prefabs);
		script.appearEffectPrefab = Obj ("AppearEffect", prefabs, typeof(ParticleSystem)).transform;
		return meteor.transform;
	}

	static Transform TrailPrefab (string name, Transform prefabs)
	{
		// Every trail is a particle system with a light named Glow as its child.
		GameObject trail = Obj (name, prefabs, typeof(ParticleSystem));
		Obj ("Glow", trail.transform, typeof(Light));
		return trail.transform;
	}

	static Transform PointerPrefab (string name, Transform prefabs, Type script)
	{
		// The pointer script is added after its mesh and sprite children exist.
		GameObject pointer = Obj (name, prefabs);
		MeshObj ("PointerMesh", pointer.transform);
		Obj ("PointerSprite", pointer.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer> ().sprite = Sprite ("pointer");
		pointer.AddComponent (script);
		return pointer.transform;
	}

	/// <summary>A weapon icon: a sprite (bomb) and a ball mesh (meteor, superball).</summary>
	static Transform WeaponImagePrefab (Transform prefabs)
	{
		// A 1x1 rect that holds both a sprite and a mesh child; only the bomb sprite is assigned
		// here.
		GameObject image = UI ("WeaponImageUI", prefabs, Vector2.zero, new Vector2 (1, 1));
		Obj ("WeaponSprite", image.transform, typeof(SpriteRenderer));
		MeshObj ("WeaponMesh", image.transform, typeof(MeshRendererColorScript));
		WeaponImageUI script = image.AddComponent<WeaponImageUI> ();
		script.bombSprite = Sprite ("bomb");
		return image.transform;
	}

	/// <summary>A row of the weapon panel: voxel-type cube, counter, progress bar and icons.</summary>
	static Transform CubeTypeBlockPrefab (Transform prefabs, Transform weaponImagePrefab)
	{
		// A 400x100 row: the cube image at x -150, the counter at -80 and the progress bar at 80.
		GameObject row = UI ("CubeTypeBlockUI", prefabs, Vector2.zero, new Vector2 (400, 100));
		Picture ("BG", row.transform, Vector2.zero, new Vector2 (400, 100));
		Picture ("CubeImageBG", row.transform, new Vector2 (-150, 0), new Vector2 (90, 90));
		Picture ("CubeImage", row.transform, new Vector2 (-150, 0), new Vector2 (80, 80));
		Label ("BallsCounter", row.transform, new Vector2 (-80, 0));
		// The bar and its back share one 240x30 rect at the same position, one over the other.
		UI ("ProgressBar", row.transform, new Vector2 (80, 0), new Vector2 (240, 30), typeof(GuiProgressBarUI));
		UI ("ProgressBarBack", row.transform, new Vector2 (80, 0), new Vector2 (240, 30), typeof(ProgressBarBack));
		CubeTypeBlockUI script = row.AddComponent<CubeTypeBlockUI> ();
		script.cubeSprite = Sprite ("cube");
		script.cubeMediumSprite = Sprite ("cube_medium");
		script.cubeUltraStrongSprite = Sprite ("cube_ultra_strong");
		script.cubeSpriteBlink = Sprite ("cube_blink");
		script.cubeMediumSpriteBlink = Sprite ("cube_medium_blink");
		script.cubeUltraStrongSpriteBlink = Sprite ("cube_ultra_strong_blink");
		script.weaponImageUIPrefab = weaponImagePrefab;
		return row.transform;
	}

	/// <summary>A weapon button: its Button and image, overlays, texts, icon place and effects.</summary>
	static Transform WeaponButtonPrefab (Transform prefabs, Transform weaponImagePrefab)
	{
		// The 40x24 button face; the overlays below have the same size and sit at its centre.
		GameObject button = UI ("WeaponButton", prefabs, Vector2.zero, new Vector2 (40, 24), typeof(Image), typeof(Button));
		button.GetComponent<Image> ().sprite = Sprite ("weapon_button");
		Label ("Percent", button.transform, new Vector2 (0, 8));
		Label ("Counter", button.transform, new Vector2 (12, -8));
		Picture ("NewWeaponOverlay", button.transform, Vector2.zero, new Vector2 (40, 24));
		Picture ("SelectedWeaponOverlay", button.transform, Vector2.zero, new Vector2 (40, 24));
		Picture ("MovableLinesSprite", button.transform, Vector2.zero, new Vector2 (40, 24));
		Picture ("WeaponTypeImage", button.transform, new Vector2 (-12, 0), new Vector2 (12, 12));
		Obj ("WeaponSprite", button.transform, typeof(SpriteRenderer));
		MeshObj ("WeaponMesh", button.transform, typeof(MeshRendererColorScript));
		Obj ("NewWeaponParticles", button.transform, typeof(ParticleSystem));
		// An empty 1x1 marker at x -10; the script receives its transform as the place for the
		// weapon icon.
		GameObject place = UI ("WeaponImagePosition", button.transform, new Vector2 (-10, 0), new Vector2 (1, 1));
		// Configured sets the fields while the button sleeps; under the inactive Prefabs root its
		// Awake waits until a copy is instantiated.
		WeaponButtonScript script = Configured<WeaponButtonScript> (button, s => {
			s.weaponImagePositionTransform = place.transform;
			s.weaponImageUIPrefab = weaponImagePrefab;
			s.bombSprite = Sprite ("bomb");
		});
		return button.transform;
	}

	/// <summary>The menu: restart, previous, next, go to level and exit, wired as in the scene.</summary>
	static void BuildMenu ()
	{
		// Order 5 draws the menu above the level UI but below the start screen's 10.
		GameObject menu = Canvas ("MenuCanvas", typeof(CanvasGroup));
		menu.GetComponent<Canvas> ().sortingOrder = 5;
		// Each menu button gets its script inside the AddListener call, so the script exists
		// before its method is wired to onClick.
		GameObject restart = ButtonObj ("RestartButton", menu.transform, new Vector2 (-240, 0), new Vector2 (100, 100), null);
		restart.GetComponent<Button> ().onClick.AddListener (restart.AddComponent<RestartButtonScript> ().Restart);
		GameObject previous = ButtonObj ("PreviousLevelButton", menu.transform, new Vector2 (-120, 0), new Vector2 (100, 100), null);
		previous.GetComponent<Button> ().onClick.AddListener (previous.AddComponent<PreviousLevelButtonScript> ().PreviousLevel);
		GameObject next = ButtonObj ("NextLevelButton", menu.transform, new Vector2 (120, 0), new Vector2 (100, 100), null);
		next.GetComponent<Button> ().onClick.AddListener (next.AddComponent<NextLevelButtonScript> ().NextLevel);
		GameObject goTo = ButtonObj ("GoToLevelButton", menu.transform, new Vector2 (0, 0), new Vector2 (100, 100), null);
		// The "GoToLevel" prefix gives these digits their own names and no divider.
		Numbers (goTo.transform, "GoToLevel", Vector2.zero);
		goTo.GetComponent<Button> ().onClick.AddListener (goTo.AddComponent<GoToLevelButton> ().GoToLevel);
		GameObject exit = ButtonObj ("ExitGameButton", menu.transform, new Vector2 (240, 0), new Vector2 (100, 100), null);
		exit.GetComponent<Button> ().onClick.AddListener (exit.AddComponent<ExitGameButton> ().ExitGame);
		menu.AddComponent<MenuCanvasScript> ();
	}

	/// <summary>Level 1's finger hint: it moves from the first group toward its target.</summary>
	static void BuildTutorial (Transform ui)
	{
		// A 10x10 root at the canvas centre holds both the hint and its target.
		GameObject tutorialRoot = UI ("TutorialRoot", ui, Vector2.zero, new Vector2 (10, 10));
		// The target sits at x 200 and the hint starts at x -100, so the finger moves 300 units.
		UI ("TutorialMoveTarget", tutorialRoot.transform, new Vector2 (200, 0), new Vector2 (10, 10), typeof(TutorialMoveTarget));
		GameObject tutorial = UI ("Tutorial", tutorialRoot.transform, new Vector2 (-100, 0), new Vector2 (10, 10));
		Picture ("Finger", tutorial.transform, Vector2.zero, new Vector2 (60, 80)).gameObject.AddComponent<FingerScript> ();
		Picture ("FingerTouch", tutorial.transform, Vector2.zero, new Vector2 (40, 40)).gameObject.AddComponent<FingerTouchScript> ();
		Picture ("FingerTouchAndHold", tutorial.transform, Vector2.zero, new Vector2 (40, 40)).gameObject.AddComponent<FingerTouchAndHoldScript> ();
		tutorial.AddComponent<TutorialScript> ();
	}
}
