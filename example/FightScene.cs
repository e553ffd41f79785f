// Scene 1, the fight, and its prefabs: the player tank, the bullets, explosions, the seven
// treasures and the four enemy tanks' bodies (their trees come from EnemyTrees.cs).
using System;
using System.Linq;
using BehaviorDesigner.Runtime;
using TankMission;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// These are filled inside the builder in RegisterFight. The fight scene and ObjectPool
		/// read them from here.
		/// </summary>
		public static GameObject ExplosionPrefab, PlayerBulletPrefab, EnemyBulletPrefab;
		/// <summary>
		/// EnemyPrefabs is in TankType order starting at Enemy1, and TreasurePrefabs follows the
		/// order of kinds.
		/// </summary>
		public static GameObject[] EnemyPrefabs, TreasurePrefabs;

		private static void RegisterFight()
		{
			// AddEnemyTree casts these two global variables to SharedGameObjectList, so each is
			// created here, before the prefabs are built, unless it is already present.
			foreach (string name in new[] { "EnemyPatrolPoints", "EnemyPatrolPointsBase" })
				if (GlobalVariables.Instance.GetVariable(name) == null) GlobalVariables.Instance.SetVariable(name, new SharedGameObjectList());
			// The builder stores its prefabs in the static fields and returns null, and the result
			// of this call is not used.
			Host.Prefab(() =>
			{
				ExplosionPrefab = Make("Explosion", null, typeof(AudioSource));
				Explosion explosion = ExplosionPrefab.AddComponent<Explosion>();
				explosion.boomTexture = Make("BoomTexture", ExplosionPrefab.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
				explosion.trail = Make("Trail", ExplosionPrefab.transform);
				PlayerBulletPrefab = Bullet<PlayerBullet>("PlayerBullet");
				PlayerBulletPrefab.GetComponent<PlayerBullet>().hurtInf = new HurtInf(20, new Tank(TankTag.Player, TankType.Player1));
				EnemyBulletPrefab = Bullet<Enemy1Bullet>("Enemy1Bullet");
				// One track mesh object is shared by every tank's TankTrack.
				GameObject track = Make("TankTrackMesh", null, typeof(MeshFilter), typeof(MeshRenderer));

				// The turret comes back through the out parameter, and the enemy loop reuses the
				// same variable.
				PlayerPrefab = Tank("PlayerTank", "Player", track, out Transform turret);
				PlayerHandler player = PlayerPrefab.AddComponent<PlayerHandler>();
				PlayerMovement movement = PlayerPrefab.AddComponent<PlayerMovement>();
				// The idle and move sounds are new, empty AudioClip objects that only carry the
				// names Idle and Move.
				movement.idle = new AudioClip { name = "Idle" };
				movement.move = new AudioClip { name = "Move" };
				player.aimAndFire = PlayerPrefab.AddComponent<PlayerAimAndFire>();
				player.aimAndFire.tankTurret = turret.gameObject;
				PlayerPrefab.AddComponent<PlayerHealthy>();
				player.explosion = ExplosionPrefab;
				player.player2Color = new Color(0.3f, 0.6f, 1f);
				player.shield = Make("Shield", PlayerPrefab.transform);
				// The shield is built but starts hidden.
				player.shield.SetActive(false);
				player.upgradeEffect = Make("UpgradeEffect", PlayerPrefab.transform).AddComponent<ParticleSystem>();

				EnemyPrefabs = new GameObject[4];
				// healths[i] goes with TankType.Enemy1 + i, so the four enemy types get 20, 20, 40
				// and 60.
				int[] healths = { 20, 20, 40, 60 };
				for (int i = 0; i < 4; i++)
				{
					// This relies on the four enemy types being consecutive enum values; the
					// prefab is named after the value.
					TankType type = TankType.Enemy1 + i;
					GameObject enemy = EnemyPrefabs[i] = Tank(type.ToString(), "Enemy", track, out turret);
					enemy.AddComponent<NavMeshAgent>();
					EnemyHandler handler = enemy.AddComponent<EnemyHandler>();
					handler.enemyType = type;
					handler.explosion = ExplosionPrefab;
					enemy.AddComponent<EnemyHealthy>().maxHealthy = healths[i];
					// The tree is added last, after the NavMeshAgent, handler and health
					// components are already on the tank.
					AddEnemyTree(enemy, type);
				}

				Type[] kinds = { typeof(TreasureClock), typeof(TreasureBomb), typeof(TreasureHelmet), typeof(TreasurePistol), typeof(TreasureShovel), typeof(TreasureStar), typeof(TreasureTank) };
				// priorities runs parallel to kinds by index, so TreasureStar gets 3, TreasureBomb
				// 1 and TreasureClock 2.
				int[] priorities = { 2, 1, 2, 1, 2, 3, 1 };
				TreasurePrefabs = new GameObject[kinds.Length];
				for (int i = 0; i < kinds.Length; i++)
				{
					// Each treasure is named after its class, for example "TreasureClock".
					GameObject treasure = TreasurePrefabs[i] = Make(kinds[i].Name);
					Make("Model", treasure.transform, typeof(MeshRenderer)).transform.localPosition = new Vector3(0, 1, 0);
					// The trigger is 2 x 2 x 2 centred at y 1, spanning y 0..2, so tanks are not
					// blocked by it.
					Box(treasure, new Vector3(0, 1, 0), new Vector3(2, 2, 2), true);
					((Treasure)treasure.AddComponent(kinds[i])).priority = priorities[i];
				}
				return null;
			});
			// MapPieces is set only by RegisterEditor. When that has run first, the brick and
			// eagle pieces get the explosion prefab; otherwise they are left as they are.
			if (MapPieces != null)
			{
				MapPieces.brick.GetComponent<BrickHealthy>().explosion = ExplosionPrefab;
				MapPieces.eagle.GetComponent<EagleHealthy>().explosion = ExplosionPrefab;
			}
			Host.RegisterScene(1, Fight);
			// This hooks the cell lookup into Program's show command.
			Program.TankAt = TankAt;
		}

		// show's overlay: P/p player 1/2, X an enemy, $ a treasure, and bricks by the quarters left.
		private static char TankAt(int row, int col)
		{
			// A component's cell comes from flooring its x and z over 2.5. For example, a position
			// of (6.0, y, 3.0) gives column 2, row 1.
			Func<Component, bool> on = c => Mathf.FloorToInt(c.transform.position.z / 2.5f) == row && Mathf.FloorToInt(c.transform.position.x / 2.5f) == col;
			// Tanks are checked first, so a tank standing on a treasure shows as the tank. Any
			// TankHandler that is not a PlayerHandler shows as 'X'.
			foreach (TankHandler tank in UnityEngine.Object.FindObjectsOfType<TankHandler>())
				if (on(tank)) return tank is PlayerHandler p ? (p.tankType == TankType.Player1 ? 'P' : 'p') : 'X';
			if (UnityEngine.Object.FindObjectsOfType<Treasure>().Any(on)) return '$';
			GameMapManager map = UnityEngine.Object.FindObjectOfType<GameMapManager>();
			ObjectType type = map.currentMap[row, col].type;
			// Only brick types, from BrickFull to BrickQuarter by enum order, that still have an
			// instance get a character. Unity's bool test of a destroyed object is false, so a
			// destroyed brick gives '\0' and MapText falls back to MapChars.
			if (type < ObjectType.BrickFull || type > ObjectType.BrickQuarter || !map.currentMapInstances[row, col]) return '\0';
			// The number of BrickHealthy children picks the character: 4 gives 'B', 3 'b', 2 'h',
			// 1 'q' and 0 '.'.
			return ".qhbB"[map.currentMapInstances[row, col].GetComponentsInChildren<BrickHealthy>().Length];
		}

		/// <summary>Gives an enemy its behaviour tree (EnemyTrees.cs).</summary>
		static partial void AddEnemyTree(GameObject enemy, TankMission.TankType type);

		private static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
		{
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.center = center;
			box.size = size;
			box.isTrigger = trigger;
			return box;
		}

		// A tank's body: solid box, turret with its FirePosition clear of the box, track trail.
		private static GameObject Tank(string name, string tag, GameObject track, out Transform turret)
		{
			GameObject tank = Make(name, null, typeof(Rigidbody), typeof(AudioSource));
			tank.tag = tag;
			// A drag of 3 makes the Rigidbody lose speed when it is not being driven.
			tank.GetComponent<Rigidbody>().drag = 3;
			// The body box is 1.8 x 1 x 1.8 centred at y 0.5, spanning y 0..1.
			Box(tank, new Vector3(0, 0.5f, 0), new Vector3(1.8f, 1, 1.8f));
			Make("Body", tank.transform, typeof(MeshRenderer));
			turret = Make("TankTurret", tank.transform, typeof(MeshRenderer)).transform;
			turret.localPosition = new Vector3(0, 0.8f, 0);
			// The fire point is 1.8 ahead of the turret, beyond the box's half width of 0.9.
			// AddEnemyTree finds the turret as the parent of the object named FirePosition, so
			// that name and this parenting must stay.
			Make("FirePosition", turret).transform.localPosition = new Vector3(0, 0, 1.8f);
			tank.AddComponent<TankTrack>().trackMeshPre = track;
			return tank;
		}

		// A bullet: the hit trigger first, the blast sphere second (off until it explodes).
		private static GameObject Bullet<T>(string name) where T : Bullet
		{
			// SphereCollider is listed twice so the bullet gets two colliders. GetComponents
			// returns them in the order they were added, which the indexing below relies on.
			GameObject bullet = Make(name, null, typeof(Rigidbody), typeof(SphereCollider), typeof(SphereCollider), typeof(AudioSource), typeof(MeshRenderer));
			bullet.tag = "Bullet";
			// A kinematic body is moved by code, not by physics forces.
			bullet.GetComponent<Rigidbody>().isKinematic = true;
			SphereCollider[] spheres = bullet.GetComponents<SphereCollider>();
			spheres[0].isTrigger = spheres[1].isTrigger = true;
			spheres[0].radius = 0.2f;
			// The blast sphere's 1.25 radius is half of a 2.5 cell, while the hit sphere's radius
			// is 0.2.
			spheres[1].radius = 1.25f;
			spheres[1].enabled = false;
			bullet.AddComponent<T>().explosion = ExplosionPrefab;
			return bullet;
		}

		/// <summary>
		/// One multiple scales rotate, move and aim speed alike, and reload time has its own
		/// factor. For example, easy gives 0.8 on the speeds and 1.25 on reload.
		/// </summary>
		private static Values Difficulty(int aimRate, float multiple, float reload, int treasureRate, int maxEnemies)
		{
			return new Values
			{
				treasureRate = treasureRate,
				maxEnemyCountSameTime = maxEnemies,
				enemyValues = new EnemyValues { aimRate = aimRate, rotateSpeedMultiple = multiple, moveSpeedMultiple = multiple, aimSpeedMultiple = multiple, reloadTimeMultiple = reload }
			};
		}

		// ---- scene 1: the fight ----

		private static void Fight()
		{
			GameObject camera = Make("FightingCamera", null, typeof(Camera), typeof(AudioSource));
			camera.tag = "MainCamera";
			camera.AddComponent<FightingCamera>();

			// The ground the nav mesh is built from, and the walls around the 13 x 13 cells.
			GameObject ground = Make("Ground", null, typeof(MeshRenderer));
			ground.layer = LayerMask.NameToLayer("NavMesh");
			// The quad is 32.5 square (13 cells of 2.5). Both triangles wind clockwise seen from
			// above, which Unity treats as the front face, so the ground faces up.
			ground.AddComponent<MeshFilter>().sharedMesh = new Mesh
			{
				name = "Ground",
				vertices = new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 32.5f), new Vector3(32.5f, 0, 32.5f), new Vector3(32.5f, 0, 0) },
				triangles = new[] { 0, 1, 2, 0, 2, 3 }
			};
			for (int i = 0; i < 4; i++)
			{
				GameObject wall = Make("Wall");
				// Walls 0 and 1 run along x and walls 2 and 3 run along z. Each is 34.5 long, 4
				// high and 1 thick.
				Vector3 along = i < 2 ? new Vector3(34.5f, 4, 1) : new Vector3(1, 4, 34.5f);
				// The centres lie 0.5 outside the map edge: z -0.5 spans -1..0 and z 33 spans
				// 32.5..33.5. A 34.5 length centred at 16.25 spans -1..33.5, so the corners are
				// closed.
				wall.transform.position = i < 2 ? new Vector3(16.25f, 0, i == 0 ? -0.5f : 33f) : new Vector3(i == 2 ? -0.5f : 33f, 0, 16.25f);
				// With a zero centre, each wall spans y -2..2.
				Box(wall, Vector3.zero, along);
			}

			ObjectPool pool = Make("ObjectPool").AddComponent<ObjectPool>();
			pool.playerDefaultBullet = PlayerBulletPrefab;
			pool.enemyDefaultBullet = EnemyBulletPrefab;
			pool.enemys = EnemyPrefabs;
			Make("EnemySpawner").AddComponent<EnemySpawner>();
			TreasureManager treasures = Make("TreasureManager").AddComponent<TreasureManager>();
			treasures.treasuresPre = TreasurePrefabs;
			treasures.rewardTreasureSpawnPos = Make("RewardTreasureSpawnPos", treasures.transform).transform;
			// The reward spawn point is 10 above the map's centre.
			treasures.rewardTreasureSpawnPos.position = new Vector3(16.25f, 10, 16.25f);
			Make("GameNavMeshBuilder").AddComponent<GameNavMeshBuilder>();
			ValueManager values = Make("ValueManager").AddComponent<ValueManager>();
			values.easy = Difficulty(15, 0.8f, 1.25f, 3, 4);
			values.normal = Difficulty(8, 1f, 1f, 4, 4);
			values.difficult = Difficulty(3, 1.2f, 0.8f, 5, 6);
			UpdateBehaviorDesignerGlobalVariable globals = Make("UpdateBehaviorDesignerGlobalVariable").AddComponent<UpdateBehaviorDesignerGlobalVariable>();
			globals.enemyPatrolPointsParent = Make("EnemyPatrolPoints", globals.transform).transform;
			// These are nine patrol cells, given as row and column pairs and placed through
			// Tools.GetPosition.
			int[,] cells = { { 10, 2 }, { 10, 10 }, { 7, 1 }, { 7, 6 }, { 7, 11 }, { 4, 2 }, { 4, 10 }, { 2, 4 }, { 2, 8 } };
			for (int i = 0; i < cells.GetLength(0); i++)
				Make("PatrolPoint" + i, globals.enemyPatrolPointsParent).transform.position = Tools.GetPosition(cells[i, 0], cells[i, 1]);
			globals.eaglePoint = Make("EaglePoint", globals.transform).transform;
			// Row 0, column 6 is the middle of the 13 columns in the bottom row.
			globals.eaglePoint.position = Tools.GetPosition(0, 6);

			FightingCanvas();
		}

		private static void FightingCanvas()
		{
			Transform root = Ui("FightingCanvas", null).transform;
			GameObject eagleDamaged = Ui("EagleDamagedImage", root, typeof(Image));
			// The eagle-damaged image is red with alpha 0, so it starts invisible.
			eagleDamaged.GetComponent<Image>().color = new Color(1, 0, 0, 0);
			FightingUIManager ui = Ui("FightingUIManager", root).AddComponent<FightingUIManager>();
			FightingManager manager = Make("FightingManager").AddComponent<FightingManager>();
			manager.fightingUIManager = ui;
			manager.networkFighting = Make("NetworkFighting", manager.transform);
			// The NetworkFighting object starts inactive.
			manager.networkFighting.SetActive(false);
			// The UI is given the manager's GameObject, not the component.
			ui.fightingManager = manager.gameObject;
			Transform panels = ui.transform;

			ui.playingPanel = Ui("PlayingPanel", panels);
			Transform playing = ui.playingPanel.transform;
			ui.stageName = MakeText("StageName", playing, "").At(-500, 300).GetComponent<Text>();
			ui.player1Life = MakeText("Player1Life", playing, "").At(-500, 250).GetComponent<Text>();
			ui.player2Life = MakeText("Player2Life", playing, "").At(-500, 200).GetComponent<Text>();
			ui.enemyCount = MakeText("EnemyCount", playing, "").At(500, 300).GetComponent<Text>();
			MakeButton("PauseButton", playing, () => ui.OnPauseButton(true)).At(500, 250);

			ui.pausePanel = Ui("PausePanel", panels);
			Transform pause = ui.pausePanel.transform;
			MakeText("PauseText", pause, "暂停");
			ui.continueButton1 = MakeButton("ContinueButton1", pause, ui.OnContinueButton);
			ui.continueButton1.At(0, 60);
			ui.pauseRestartButton = MakeButton("PauseRestartButton", pause, ui.OnRestartButton);
			ui.pauseRestartButton.At(0, 0);
			MakeButton("MenuButton", pause, ui.OnMenuButton).At(0, -60);

			ui.gameOverPanel = Ui("GameOverPanel", panels);
			Transform over = ui.gameOverPanel.transform;
			ui.winOrLoseText = MakeText("WinOrLoseText", over, "").At(0, 150).GetComponent<Text>();
			ui.player1DestroyEnemyCount = MakeText("Player1DestroyEnemyCount", over, "0").At(-100, 80).GetComponent<Text>();
			ui.player2DestroyEnemyCount = MakeText("Player2DestroyEnemyCount", over, "0").At(100, 80).GetComponent<Text>();
			ui.nextStageButton = MakeButton("NextStageButton", over, ui.OnNextStageButton);
			ui.nextStageButton.At(200, -100);
			ui.restartButton = MakeButton("RestartButton", over, ui.OnRestartButton);
			ui.restartButton.At(0, -100);
			MakeButton("MenuButton", over, ui.OnMenuButton).At(-200, -100);

			ui.loadingPanel = Ui("LoadingPanel", panels);
			MakeText("LoadingText", ui.loadingPanel.transform, "加载中……");
			ui.waitPlayer2Panel = Ui("WaitPlayer2Panel", panels);
			MakeText("WaitPlayer2Text", ui.waitPlayer2Panel.transform, "等待玩家2加入……");
			MakeButton("SinglePlayButton", ui.waitPlayer2Panel.transform, ui.OnSinglePlayButton).At(0, -100);
			ui.lifeUseUpPanel = Ui("LifeUseUpPanel", panels);
			MakeText("LifeUseUpText", ui.lifeUseUpPanel.transform, "生命已用完，观战中");
			// Only the playing panel stays visible at the start.
			foreach (GameObject panel in new[] { ui.pausePanel, ui.gameOverPanel, ui.loadingPanel, ui.waitPlayer2Panel, ui.lifeUseUpPanel }) panel.SetActive(false);

			ui.tipImage = Ui("TipImage", root).AddComponent<RawImage>();
			ui.tipImage.color = new Color(0, 0, 0, 0);
			ui.tipText = MakeText("TipText", root, "玩家2已断开连接", 0);

			// The aim joystick gets null axes and keeps ETCJoystick's own axes, while the move
			// joystick gets MoveH and MoveV. Program's stick command looks both joysticks up by
			// these names.
			ui.aimJoy = Joystick("AimJoystick", root, null).At(400, -250).gameObject;
			Joystick("MoveJoystick", root, "Move").At(-400, -250);

			RandomTreasure reward = Ui("RandomTreasure", root).AddComponent<RawImage>().gameObject.AddComponent<RandomTreasure>();
			reward.gameObject.At(0, 250);
			reward.treasureAnimaStopSmoothing = 5;
			// The whole reward strip is a button that calls OnClick.
			reward.gameObject.AddComponent<Button>().onClick.AddListener(reward.OnClick);
			Transform strip = reward.transform;
			reward.playImage = Ui("PlayImage", strip).AddComponent<Image>();
			reward.outLineImage = Ui("OutLineImage", strip).AddComponent<Image>();
			reward.outLineImage.color = new Color(1, 1, 1, 0.2f);
			reward.adText = MakeText("AdText", strip, "看广告领宝物");
			reward.closeButton = MakeButton("CloseButton", strip, reward.OnClosed);
			reward.tipBgImage = Ui("TipBgImage", strip).AddComponent<RawImage>();
			reward.tipBgImage.color = new Color(0, 0, 0, 0);
			reward.tipText = MakeText("TipText", strip, "", 0);
		}

		private static ETCJoystick Joystick(string name, Transform parent, string axes)
		{
			ETCJoystick stick = Ui(name, parent, typeof(Image)).AddComponent<ETCJoystick>();
			if (axes != null)
			{
				// The axis names are the prefix plus H and V, for example "Move" gives MoveH and
				// MoveV.
				stick.axisX = new ETCAxis(axes + "H");
				stick.axisY = new ETCAxis(axes + "V");
			}
			Ui("FillImage", stick.transform, typeof(Image));
			Ui("OutlineImage", stick.transform, typeof(Image));
			return stick;
		}
	}
}
