/*
 * Holds the fight helpers that the other test classes import statically, and tests each main fight
 * feature end to end. Play seeds Unity's random generator from the map and leaves to scene 0. It
 * then loads the stage through GameSceneManager and presses single play, and unless told otherwise
 * gives the player a long shield and the eagle huge health. Kill, KillAll, Hurt and Take act on
 * the live managers directly instead of going through input. Time moves only through Host.Wait and
 * Host.Frame, and WaitFor polls at 60 frames per simulated second, so each check is tied to a
 * fixed simulated moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Example;
using TankMission;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;
using static Tests.Session;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Tests
{
	public class FightTests : IDisposable
	{
		public void Dispose() { Leave(); }

		/// <summary>
		/// Session.Load also stops any running host and broadcast, so reloading scene 0 this way
		/// fully ends a fight.
		/// </summary>
		internal static void Leave() { Load(0, 0.1f); }

		internal static PlayerHandler Player { get { return FightingManager.Instance.player1; } }
		/// <summary>
		/// Builds a fresh list on each call; FindObjectsOfType skips inactive objects, so destroyed
		/// tanks that were pooled drop out.
		/// </summary>
		internal static List<EnemyHandler> Enemies { get { return Object.FindObjectsOfType<EnemyHandler>().ToList(); } }
		internal static string Text(string name) { return Find<Text>(name).text; }
		internal static GameObject Cell(int row, int col) { return GameMapManager.GetInstance().currentMapInstances[row, col]; }
		/// <summary>
		/// Any TankType ordered before Enemy1 is tagged Player, and all others are tagged Enemy.
		/// </summary>
		internal static HurtInf Hurt(int hurt, TankType by) { return new HurtInf(hurt, new Tank(by < TankType.Enemy1 ? TankTag.Player : TankTag.Enemy, by)); }
		/// <summary>
		/// Deals 100 damage credited to Player1, so the kill counts for the player.
		/// </summary>
		internal static void Kill(EnemyHandler e) { e.GetComponent<EnemyHealthy>().TakeDamage(Hurt(100, TankType.Player1)); }

		internal static bool WaitFor(Func<bool> done, float seconds = 20)
		{
			// Runs at most seconds × 60 frames, so the default 20 allows 1200 frames; the last
			// done() call gives the state after the final frame even when time runs out.
			for (int i = 0; i < seconds * 60 && !done(); i++) Host.Frame();
			return done();
		}

		/// <summary>Loads a map as the stage select does, then plays alone; shield and eagle hold unless asked.</summary>
		internal static void Play(string map, MapType type = MapType.Classical, bool guard = true)
		{
			// Seeding from the map name length plus the map type makes each stage replay the same
			// random spawns and drops.
			Random.InitState(map.Length + (int)type);
			Leave();
			GameSceneManager.Instance.LoadFightScene(map, type);
			// The fight scene waits with time stopped until single play; the player is active 2.1
			// s after the click.
			Host.Wait(1);
			Run("click SinglePlayButton");
			Host.Wait(2.1f);
			if (!guard) return;
			// A 1000 s shield and 100000 eagle health keep stray enemy fire from ending the test.
			Player.RpcSetShield(1000);
			Cell(0, 6).GetComponentInChildren<EagleHealthy>().CurrentHealthy = 100000;
		}

		/// <summary>Kills each enemy once it has lived 0.15 s (the spawner checks a spawn after 0.1 s).</summary>
		internal static void KillAll()
		{
			// The limit of 200 rounds means a stuck spawner fails the assertion below instead of
			// looping forever.
			for (int i = 0; i < 200 && EnemySpawner.Instance.RemainEnemy > 0; i++)
			{
				// The list is taken before the wait, so only tanks alive for at least 0.15 s die
				// this round, and newer spawns wait for the next round.
				List<EnemyHandler> alive = Enemies;
				Host.Wait(0.15f);
				// activeSelf skips tanks that were already destroyed and pooled during the wait.
				alive.Where(e => e.gameObject.activeSelf).ToList().ForEach(Kill);
			}
			Assert.Equal(0, EnemySpawner.Instance.RemainEnemy);
		}

		[Fact]
		public void Job11_AStageLoadsItsMapCountsAndDifficultyAndWaitsForSinglePlay()
		{
			PlayerPrefs.SetInt("ClassicalMapUnlockStage", 1);
			Load(0, 0.1f);
			Run("click CreateButton");
			Host.Wait(2);
			// Goes through the menu the way a player does; it should end in scene 1 with stage 1.
			Run("click MapItem1");
			Host.Wait(2);
			Assert.Equal(1, Scene);
			Assert.NotNull(Find<Button>("SinglePlayButton"));
			// The fight stays frozen until single play is pressed.
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(("1", "2", "4"), (Text("StageName"), Text("Player1Life"), Text("EnemyCount")));
			MapElement[,] map = GameMapManager.GetInstance().currentMap;
			// Cells are indexed [row, column]; the eagle sits at row 0, column 6.
			Assert.Equal((ObjectType.Eagle, ObjectType.BrickHalf, ObjectType.BrickFull, ObjectType.Empty), (map[0, 6].type, map[0, 5].type, map[2, 4].type, map[12, 6].type));
			ValueManager values = ValueManager.Instance;
			Assert.Same(values.easy, values.targetValues);
			Host.Wait(4);
			// Four seconds with no enemies shows that spawning also waits for single play.
			Assert.Empty(Enemies);

			Run("click SinglePlayButton");
			Host.Wait(2.1f);
			Assert.Equal(1f, Time.timeScale);
			Assert.Null(Find<Button>("SinglePlayButton"));
			Assert.True(Player.isLocalPlayer && Player.gameObject.activeSelf);
			Assert.Equal(Tools.GetPosition(0, 4), Player.transform.position);

			// Stages up to 10 use easy, 11 to 25 use normal, and 26 or a name that is not a number
			// use difficult.
			foreach (var (name, expected) in new[] { ("10", values.easy), ("11", values.normal), ("25", values.normal), ("26", values.difficult), ("custom", values.difficult) })
			{
				values.SetClassical(name);
				Assert.Same(expected, values.targetValues);
			}
			// The last SetClassical call also passes the difficult values on to the spawner and
			// the treasure manager.
			Assert.Equal((values.difficult.maxEnemyCountSameTime, values.difficult.treasureRate), (EnemySpawner.Instance.maxCount, TreasureManager.Instance.probability));
		}

		[Fact]
		public void Job12_TheSticksDriveTheHullTurnTheTurretAndFire()
		{
			Play("1");
			Transform hull = Player.transform;
			Rigidbody body = Player.GetComponent<Rigidbody>();
			Run("stick move -1 0");
			// The move sound switches at once, before the tank has moved at all.
			Assert.Equal(Tools.GetPosition(0, 4), hull.position);
			Assert.Equal("Move", Player.GetComponent<AudioSource>().clip.name);
			Host.Wait(0.5f);
			// Pushing left turns the hull to face -x, at a yaw of 270.
			Assert.Equal(270f, hull.eulerAngles.y, 1);
			Assert.True(hull.position.x < 9);
			Run("stick move -0.5 0");
			// Half deflection is expected to give a speed of 8 × 0.25 × 1.1 = 2.2.
			Assert.Equal(8 * 0.25f * 1.1f, body.velocity.magnitude, 2);
			Run("release move");
			Assert.Equal("Idle", Player.GetComponent<AudioSource>().clip.name);

			Transform turret = Player.aimAndFire.tankTurret.transform;
			Run("stick aim 1 0");
			Host.Wait(0.5f);
			Assert.Equal(90f, turret.eulerAngles.y, 1);
			Run("release aim");
			// Pooled bullets sit disabled, so Single on enabled ones finds the one just fired.
			PlayerBullet bullet = Object.FindObjectsOfType<PlayerBullet>().Single(b => b.enabled);
			// Bullet force 14 at grade 1 becomes its x velocity when aiming right.
			Assert.Equal(14f, bullet.GetComponent<Rigidbody>().velocity.x, 1);
			Transform stick = Find<ETCJoystick>("AimJoystick").transform;
			Image fill = stick.Find("FillImage").GetComponent<Image>(), outline = stick.Find("OutlineImage").GetComponent<Image>();
			Host.Wait(0.5f);
			// Halfway through the 1 s reload, the fill is about half.
			Assert.InRange(fill.fillAmount, 0.45f, 0.6f);
			int flying = Object.FindObjectsOfType<PlayerBullet>().Count(b => b.enabled);
			Run("stick aim 1 0");
			Run("release aim");
			// Firing during the reload adds no bullet.
			Assert.Equal(flying, Object.FindObjectsOfType<PlayerBullet>().Count(b => b.enabled));
			Host.Wait(0.8f);
			// When the reload is done, the fill is full and the outline shows, then the fill
			// starts fading.
			Assert.True(outline.enabled && fill.fillAmount == 1 && fill.color.a < 0.9f);
			Host.Wait(0.5f);
			Assert.False(outline.enabled);
		}

		[Fact]
		public void Job13_BulletsBreakBricksKillEnemiesAndHurtTheEagleAndPlayers()
		{
			Play("1");
			TankType killer = TankType.Player2;
			// killer starts as Player2, so reading Player1 proves the event fired with the right
			// attacker.
			FightingManager.Instance.OnEnemyDestroyed += (attacker, enemy) => killer = attacker;
			Assert.True(WaitFor(() => Enemies.Count > 0));
			EnemyHandler target = Enemies[0];
			target.RpcPause();
			// Puts the enemy one row ahead of the player's cell (row 0, column 4); aim 0 1 points
			// toward rising rows.
			target.transform.position = Tools.GetPosition(1, 4);
			Run("stick aim 0 1");
			Run("release aim");
			Host.Wait(0.1f);
			Assert.False(target.gameObject.activeSelf);
			Assert.Equal(TankType.Player1, killer);
			// The enemy counter drops from 4 to 3.
			Assert.Equal("3", Text("EnemyCount"));

			// Waits out the 1 s reload before the next shot.
			Host.Wait(1.2f);
			Run("stick aim 0 1");
			Run("release aim");
			Host.Wait(0.5f);
			// The brick cell ahead loses part of its pieces, and two remain.
			Assert.Equal(2, Cell(2, 4).GetComponentsInChildren<BrickHealthy>().Length);
			Assert.Contains(Object.FindObjectsOfType<Explosion>(), e => e.transform.position.z > 4 && e.transform.position.z < 5.5f);

			PlayerHealthy health = Player.GetComponent<PlayerHealthy>();
			// Turns off the guard's invulnerability so damage applies.
			health.canDamaged = true;
			health.TakeDamage(Hurt(20, TankType.Player1));
			health.TakeDamage(Hurt(20, TankType.Enemy1));
			// A Player1-tagged hit does nothing and the enemy hit takes 20, leaving 80.
			Assert.Equal(80, health.CurrentHealthy);
			Object.Instantiate(Scenes.ExplosionPrefab, Player.transform.position + Vector3.right, Quaternion.identity);
			Host.Frame();
			// An explosion to the player's right pushes the tank toward -x.
			Assert.True(Player.GetComponent<Rigidbody>().velocity.x < -0.05f);

			EagleHealthy eagle = Cell(0, 6).GetComponentInChildren<EagleHealthy>();
			eagle.CurrentHealthy = 100;
			eagle.TakeDamage(Hurt(40, TankType.Enemy1));
			Host.Wait(0.3f);
			// After losing 40 of 100 health the eagle's alpha is 60 / 100 = 0.6.
			Assert.Equal(0.6f, eagle.skinRenderer.material.color.a, 2);
			Assert.True(Find<FightingCamera>("FightingCamera").GetComponent<AudioSource>().isPlaying);
			eagle.TakeDamage(Hurt(60, TankType.Enemy1));
			// The remaining 60 destroys the eagle and leaves an explosion where it stood.
			Assert.False(eagle.gameObject.activeInHierarchy);
			Assert.Contains(Object.FindObjectsOfType<Explosion>(), e => Vector3.Distance(e.transform.position, eagle.transform.position) < 0.01f);
			Host.Wait(1.2f);
			Assert.Equal("GAME OVER", Text("WinOrLoseText"));
		}

		[Fact]
		public void Job14_EnemiesComeInTurnUpToTheMaximumAndAreReplacedUntilTheStageIsWon()
		{
			Play("3");
			// Stage 3 has 5 enemies, with at most 4 on the field at once.
			Assert.Equal(("5", 4), (Text("EnemyCount"), EnemySpawner.Instance.maxCount));
			for (int i = 0; i < 2; i++)
			{
				Assert.True(WaitFor(() => Enemies.Count == i + 1));
				// Spawns take row 12 in turn: column 0 first, then column 6.
				Assert.Contains(Enemies, e => Vector3.Distance(e.transform.position, Tools.GetPosition(12, 6 * i)) < 1);
			}
			// A taken spawn point is skipped.
			Enemies[0].RpcPause();
			// Moving the second tank from column 6 to column 12 fills columns 0 and 12 and frees
			// column 6.
			Enemies[0].transform.position = Tools.GetPosition(12, 0);
			Enemies[1].RpcPause();
			Enemies[1].transform.position = Tools.GetPosition(12, 12);
			Assert.True(WaitFor(() => Enemies.Count == 3));
			Assert.Contains(Enemies, e => Vector3.Distance(e.transform.position, Tools.GetPosition(12, 6)) < 1);
			Assert.True(WaitFor(() => Enemies.Count == 4));
			Host.Wait(4);
			// A fifth tank never appears while four are on the field.
			Assert.Equal(4, Enemies.Count);

			// The pool gives a destroyed tank back for the next spawn.
			EnemyHandler first = Enemies[0];
			Kill(first);
			Assert.Equal("4", Text("EnemyCount"));
			Assert.True(WaitFor(() => Enemies.Count == 4));
			// The tank just killed is active again, so the pool handed it back out.
			Assert.True(first.gameObject.activeSelf);
			KillAll();
			Assert.Equal("0", Text("EnemyCount"));
			Host.Wait(0.9f);
			// The win text appears between 0.9 and 1.1 s after the last kill.
			Assert.Null(Find<Text>("WinOrLoseText"));
			Host.Wait(0.2f);
			Assert.Equal("YOU WIN!", Text("WinOrLoseText"));

			GameObject bullet = ObjectPool.Instance.PopBullet(BulletType.EnemyDefault, Vector3.zero, Quaternion.identity);
			ObjectPool.Instance.PushBullet(bullet, BulletType.EnemyDefault);
			ObjectPool.Instance.PushBullet(bullet, BulletType.EnemyDefault);
			// Pushing the same bullet twice still returns it only once; the next pop gives a
			// different object.
			Assert.Same(bullet, ObjectPool.Instance.PopBullet(BulletType.EnemyDefault, Vector3.zero, Quaternion.identity));
			Assert.NotSame(bullet, ObjectPool.Instance.PopBullet(BulletType.EnemyDefault, Vector3.zero, Quaternion.identity));
		}

		internal static void Take(TreasureType type)
		{
			Vector3 at = Player.transform.position;
			// Passes the tank's own position as both positions, then waits 0.1 s for the effect.
			Player.RpcSetTreasure((int)type, at, at);
			Host.Wait(0.1f);
		}

		[Fact]
		public void Job16_TreasuresDropFromKillsAndTheirTakerGetsTheirEffect()
		{
			Play("1", guard: false);
			PlayerHealthy health = Player.GetComponent<PlayerHealthy>();
			Host.Wait(3.1f);
			Assert.True(health.canDamaged);
			Take(TreasureType.Helmet);
			// The helmet shields the tank and makes it immune to damage.
			Assert.True(!health.canDamaged && Player.shield.activeSelf);
			Take(TreasureType.Star);
			Assert.Equal(2, Player.CurrentGrade);
			Take(TreasureType.Pistol);
			// After one grade from the star, the pistol takes the tank to grade 5 with two
			// bullets.
			Assert.Equal((5, 2), (Player.CurrentGrade, Player.aimAndFire.bulletCount));
			Take(TreasureType.Tank);
			// The tank treasure adds a life: 2 becomes 3.
			Assert.Equal("3", Text("Player1Life"));
			Take(TreasureType.Shovel);
			Host.Wait(0.5f);
			Assert.Equal(0f, Host.Objects.Last(g => g.name == "IronWallParent(Clone)").transform.position.y, 2);

			Assert.True(WaitFor(() => Enemies.Count == 2));
			Take(TreasureType.Clock);
			// The clock stops every enemy's navigation; it resumes within 10 s.
			Assert.All(Enemies, e => Assert.True(e.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped));
			Host.Wait(10);
			Assert.All(Enemies, e => Assert.False(e.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped));

			// A probability of 1 makes every kill drop a treasure.
			TreasureManager.Instance.probability = 1;
			EnemyHandler wreck = Enemies[0];
			Vector3 at = wreck.transform.position;
			Kill(wreck);
			Treasure drop = Object.FindObjectsOfType<Treasure>().Single();
			Assert.Equal(at, drop.transform.position);
			Host.Wait(0.8f);
			// The treasure starts at the wreck, rises above y 4, then lands by 2.1 s.
			Assert.True(drop.transform.position.y > 4);
			Host.Wait(1.3f);
			Vector3 landed = drop.transform.position;
			// The cell is found as row z / 2.5 and column x / 2.5; x 11, z 26 gives row 10, column
			// 4.
			ObjectType under = GameMapManager.GetInstance().currentMap[(int)(landed.z / 2.5f), (int)(landed.x / 2.5f)].type;
			Assert.True(landed.y < 0.01f && under != ObjectType.IronFull && under != ObjectType.Water);

			List<TankType> credited = new List<TankType>();
			FightingManager.Instance.OnEnemyDestroyed += (attacker, enemy) => credited.Add(attacker);
			int count = Enemies.Count;
			Take(TreasureType.Bomb);
			Host.Wait(0.5f);
			Assert.Empty(Enemies);
			// The bomb destroys every enemy and credits each one to Player1 exactly once.
			Assert.Equal(Enumerable.Repeat(TankType.Player1, count), credited);
		}

		[Fact]
		public void Job18_PauseContinueWinNextStageRestartMenuAndLoseFlow()
		{
			PlayerPrefs.SetInt("ClassicalMapUnlockStage", 1);
			Play("1");
			Run("click PauseButton");
			Assert.Equal(0f, Time.timeScale);
			Assert.True(Host.CanPress(Find<Button>("ContinueButton1")));
			// Escape closes the pause menu and resumes; the next Escape pauses again for the
			// Continue button.
			Run("key Escape");
			Assert.Equal(1f, Time.timeScale);
			Assert.Null(Find<Button>("ContinueButton1"));
			Run("key Escape");
			Run("click ContinueButton1");
			Assert.Equal(1f, Time.timeScale);

			KillAll();
			Host.Wait(1.1f);
			Assert.Equal(("YOU WIN!", "4"), (Text("WinOrLoseText"), Text("Player1DestroyEnemyCount")));
			// Winning stage 1 unlocks stage 2.
			Assert.Equal(2, PlayerPrefs.GetInt("ClassicalMapUnlockStage"));
			Run("click NextStageButton");
			Host.Wait(1);
			Assert.Equal("2", Text("StageName"));
			Run("key Escape");
			Host.Wait(2.1f);
			Assert.True(WaitFor(() => Enemies.Count > 0));
			Run("click PauseButton");
			Run("click PauseRestartButton");
			Host.Wait(1);
			// Restart reloads the same stage with full lives and waits for single play again.
			Assert.Equal(("2", "2"), (Text("StageName"), Text("Player1Life")));
			Assert.Empty(Object.FindObjectsOfType<BehaviorDesigner.Runtime.BehaviorTree>());
			Assert.NotNull(Find<Button>("SinglePlayButton"));

			// Losing stage 2 with stage 3 locked leaves Next Stage off; stage 1 with 2 open turns it on.
			foreach (var (stage, next) in new[] { ("2", false), ("1", true) })
			{
				Play(stage, guard: false);
				Cell(0, 6).GetComponentInChildren<EagleHealthy>().TakeDamage(Hurt(1000, TankType.Enemy1));
				Host.Wait(1.1f);
				Assert.Equal("GAME OVER", Text("WinOrLoseText"));
				Assert.Equal(next, Host.CanPress(Find<Button>("NextStageButton")));
			}
			Run("click MenuButton");
			Host.Wait(1);
			Assert.Equal(0, Scene);
		}

		[Fact]
		public void Job18_ALoadThatHangsTenSecondsShowsTheErrorTipAndQuits()
		{
			Load(0, 0.1f);
			// Holds a free loopback port open so the host cannot take it and the load hangs.
			TcpListener busy = new TcpListener(IPAddress.Loopback, 0);
			busy.Start();
			NetworkManager.singleton.networkPort = ((IPEndPoint)busy.LocalEndpoint).Port;
			try
			{
				GameSceneManager.Instance.LoadFightScene("1", MapType.Classical);
				Host.Wait(10.5f);
				Assert.Equal("游戏加载失败，请重新进入游戏。", Text("TipText"));
				// The tip shows at 10.5 s, and the quit follows within 1.5 s more.
				Assert.False(Host.QuitRequested);
				Host.Wait(1.5f);
				Assert.True(Host.QuitRequested);
			}
			finally
			{
				busy.Stop();
				// Restores port 7777 and clears the quit flag so later tests are unaffected.
				NetworkManager.singleton.networkPort = 7777;
				Host.QuitRequested = false;
			}
			Host.Wait(1);
			Assert.NotNull(Find<Button>("SinglePlayButton"));
		}

		[Fact]
		public void Job19_IceSlidesWaterStopsTanksNotBulletsIronHoldsTreesAreDrivenUnder()
		{
			// A blank custom map with a column 4 track, from row 1: two trees, two ice, water at
			// row 5, iron at row 7.
			MapElement[,] map = new MapElement[13, 13];
			foreach (var (row, type) in new[] { (1, ObjectType.Tree), (2, ObjectType.Tree), (3, ObjectType.Ice), (4, ObjectType.Ice), (5, ObjectType.Water), (7, ObjectType.IronFull) })
				map[row, 4].type = type;
			GameDataManager.SaveMap(map, "FightGround", MapType.Custom);
			Play("FightGround", MapType.Custom);
			Rigidbody body = Player.GetComponent<Rigidbody>();
			Run("stick move 0 1");
			// Drag 1 is what the tank gets on ice.
			Assert.True(WaitFor(() => body.drag == 1, 2));
			Host.Wait(1);
			Run("release move");
			Assert.InRange(Player.transform.position.z, 10.5f, 11.6f);
			Run("stick aim 0 1");
			Run("release aim");
			Host.Wait(0.8f);
			// The iron cell keeps all five transforms after the shot.
			Assert.Equal(5, Cell(7, 4).GetComponentsInChildren<Transform>().Length);
			// The bullet crosses the water and bursts at the iron, which starts at z 17.5.
			Assert.Contains(Object.FindObjectsOfType<Explosion>(), e => e.transform.position.z > 16 && e.transform.position.z < 18);
			Run("stick move 0 -1");
			// Back off the ice, the drag returns to 3.
			Assert.True(WaitFor(() => body.drag == 3, 3));
			Run("release move");

			Assert.True(WaitFor(() => Enemies.Count > 0));
			EnemyHandler enemy = Enemies[0];
			enemy.RpcPause();
			enemy.transform.position = Tools.GetPosition(4, 4);
			Host.Frame();
			// An enemy placed on ice at (4, 4) gets MoveAfterRotate set to false.
			Assert.False((bool)enemy.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>().GetVariable("MoveAfterRotate").GetValue());
			GameDataManager.DeleteMap("FightGround", MapType.Custom);
		}

		[Fact]
		public void Job20_TheCameraOverlooksFollowsTheTankAndCirclesTheFallenBase()
		{
			Load(0, 0.1f);
			GameSceneManager.Instance.LoadFightScene("1", MapType.Classical);
			Host.Wait(1);
			Transform camera = Find<FightingCamera>("FightingCamera").transform;
			// The overview camera sits above the middle of the 13 × 2.5 = 32.5 wide map, at 16.25.
			Assert.Equal(new Vector3(16.25f, 30, 16.25f), camera.position);
			Run("click SinglePlayButton");
			Host.Wait(3);
			// Once play starts, the camera follows the tank from 30 up and 5 back.
			Assert.True(Vector3.Distance(camera.position, Player.transform.position + new Vector3(0, 30, -5)) < 0.1f);

			ShadowQuality shadows = QualitySettings.shadows;
			Assert.Contains(Host.GuiDrawn, line => line.StartsWith("FPS: "));
			Run("gui no shadow");
			Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
			Run("gui open shadow");
			Assert.Equal(ShadowQuality.All, QualitySettings.shadows);
			// Shadows are a global setting, so they are put back for later tests.
			QualitySettings.shadows = shadows;

			Cell(0, 6).GetComponentInChildren<EagleHealthy>().TakeDamage(Hurt(1000, TankType.Enemy1));
			Host.Wait(2);
			Assert.Equal("RotateCenter", camera.parent.name);
			float yaw = camera.parent.eulerAngles.y;
			Host.Wait(1);
			// After the base falls, the camera's parent turns 15 degrees per second.
			Assert.Equal(15f, camera.parent.eulerAngles.y - yaw, 1);
		}

		[Fact]
		public void Job22_TheNavMeshIsBuiltFromTheNavMeshLayerAtLoadAndEveryTenSeconds()
		{
			Play("1");
			IReadOnlyList<UnityEngine.AI.NavMeshBuildSource> sources = Host.NavMeshSources;
			Assert.Contains(sources, s => s.sourceObject.name == "Ground");
			// Sources are the meshes on layer 8, the ground among them.
			Assert.Equal(Object.FindObjectsOfType<MeshFilter>().Count(f => f.gameObject.layer == 8), sources.Count);
			Assert.True(sources.Count > 40);
			Host.Wait(9.5f);
			Assert.Same(sources, Host.NavMeshSources);
			Host.Wait(1);
			// Rebuilds happen every 10 s: same list at 9.5 s, a new one by 10.5 s.
			Assert.NotSame(sources, Host.NavMeshSources);
			Host.Wait(3);
			GameNavMeshBuilder.Instance.enabled = false;
			// Re-enabling the builder restarts the 10 s timer.
			GameNavMeshBuilder.Instance.enabled = true;
			sources = Host.NavMeshSources;
			Host.Wait(9);
			Assert.Same(sources, Host.NavMeshSources);
		}

		[Fact]
		public void Job23_WaterEagleTracksExplosionsCamerasAndDebugViews()
		{
			Load(0, 0.1f);
			Transform background = GameObject.Find("BackgroundCamera").transform;
			float x = background.position.x;
			Host.Wait(1);
			// In the menu the background camera drifts 32.5 / 25 = 1.3 along x each second.
			Assert.Equal(32.5f / 25, background.position.x - x, 1);

			Play("9");
			WaterAnimation water = Object.FindObjectsOfType<WaterAnimation>()[0];
			Vector3 pose = water.transform.localPosition, scale = water.transform.localScale;
			Host.Wait(0.5f);
			Assert.NotEqual(pose.y, water.transform.localPosition.y);
			Assert.NotEqual(scale.y, water.transform.localScale.y);
			Assert.Equal(0.5f, Cell(0, 6).GetComponentInChildren<Animation>()["Flap"].speed);

			Mesh trail = Host.Objects.Single(g => g.name == "TankTrackMesh(Clone)").GetComponent<MeshFilter>().mesh;
			Assert.Equal(4, trail.vertices.Length);
			Run("stick move -1 0");
			Host.Wait(1);
			Run("release move");
			Assert.True(trail.vertices.Length > 40);
			Host.Wait(6);
			// The track mesh grows while the tank drives and clears 6 s after it stops.
			Assert.Empty(trail.vertices);
			Run("stick move 1 0");
			Host.Wait(0.5f);
			Run("release move");
			Assert.NotEmpty(trail.triangles);
			// Every triangle index must point at an existing vertex after the mesh is rebuilt.
			Assert.All(trail.triangles, i => Assert.InRange(i, 0, trail.vertices.Length - 1));

			Explosion blast = Object.Instantiate(Scenes.ExplosionPrefab, new Vector3(5, 1, 30), Quaternion.identity).GetComponent<Explosion>();
			Host.Wait(4.5f);
			Assert.Equal(0.08f, blast.boomTexture.transform.position.y, 3);
			Assert.InRange(blast.boomTexture.material.color.a, 0.05f, 0.95f);
			Host.Wait(1.6f);
			// The explosion's texture settles at y 0.08 and fades, and the whole explosion is gone
			// by 6.1 s.
			Assert.False(blast);
			blast = Object.Instantiate(Scenes.ExplosionPrefab).GetComponent<Explosion>();
			Run("click PauseButton");
			Run("click PauseRestartButton");
			Host.Wait(1);
			// A restart also removes explosions still in the scene.
			Assert.False(blast);
			Run("click SinglePlayButton");
			Host.Wait(2.1f);

			GlobalTransform mirror = Player.gameObject.AddComponent<GlobalTransform>();
			Preview preview = new GameObject("Preview").AddComponent<Preview>();
			preview.transform.position = Player.transform.position + new Vector3(0, 10, -3);
			preview.player1 = Player.gameObject;
			Run("stick move 1 0");
			Host.Wait(0.5f);
			Run("release move");
			// GlobalTransform mirrors the tank's position and yaw, and Preview keeps its offset
			// from it.
			Assert.Equal((Player.transform.position, 90f), (mirror.position, mirror.rotation.y));
			Assert.Equal(Player.transform.position + new Vector3(0, 10, -3), preview.transform.position);
			logdata.Init("a log line", "its stack").Show();
			Assert.Contains("a log line", Host.GuiDrawn);
			Assert.Contains("its stack", Host.GuiDrawn);
		}
	}
}
