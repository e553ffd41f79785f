/*
 * Checks core fight rules by driving the live scenes through the static helpers of FightTests and
 * Session. Each test calls Play to load a stage and start single play, then acts directly on the
 * player, spawner, treasure manager or shovel wall. It then checks the resulting numbers, UI text
 * or positions at set simulated times. All tests share one game and one PlayerPrefs store, so each
 * one leaves to scene 0 in Dispose, and the unlock test puts the stored stage back to 1 when it
 * ends.
 */
using System.Linq;
using TankMission;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.FightTests;
using static Tests.Session;
using Object = UnityEngine.Object;

namespace Tests
{
	/// <summary>The rules the fight rests on: grades, lives, unlocking, treasure odds, the iron wall.</summary>
	public class FightRulesTests : System.IDisposable
	{
		/// <summary>
		/// Runs after every test so the next one starts from scene 0, whatever scene this one ended
		/// in.
		/// </summary>
		public void Dispose() { Leave(); }

		[Fact]
		public void GradesRiseWithUpgradesAndEachDeathCostsALifeAndAGradeUntilTheGameIsLost()
		{
			// guard false skips the long shield and the huge eagle health, so damage really costs
			// lives here.
			Play("1", guard: false);
			EnemySpawner.Instance.PauseAll();
			// Enemies are paused out of the fight, and 3.1 s outlasts the roughly 3 s start shield
			// that the death loop below also sees, so damage can land.
			Host.Wait(3.1f);
			PlayerMovement move = Player.GetComponent<PlayerMovement>();
			PlayerAimAndFire aim = Player.aimAndFire;
			// Grade 1 values, in order: grade, forward speed, turn speed, reload time, bullet
			// force, bullets per shot.
			Assert.Equal((1, 8f, 360f, 1f, 14f, 1), (Player.CurrentGrade, move.moveForwardSpeed, move.rotateSpeed, aim.reloadTime, aim.bulletForce, aim.bulletCount));
			Player.Upgrade();
			Player.Upgrade();
			// Two upgrades give grade 3; the sixth field is the turret aim speed, not the bullet
			// count.
			Assert.Equal((3, 12f, 450f, 0.6f, 17f, 540f), (Player.CurrentGrade, move.moveForwardSpeed, move.rotateSpeed, aim.reloadTime, aim.bulletForce, aim.AimSpeed));
			Player.Upgrade(true);
			Player.Upgrade();
			// Grade 5 reloads in 0.5 s, turns at 600 and fires two bullets.
			Assert.Equal((5, 0.5f, 600f, 2), (Player.CurrentGrade, aim.reloadTime, move.rotateSpeed, aim.bulletCount));
			Assert.True(Player.upgradeEffect.isPlaying);

			PlayerHealthy health = Player.GetComponent<PlayerHealthy>();
			for (int death = 1; death <= 3; death++)
			{
				// Moving the tank off its cell lets the respawn check below prove that it is put
				// back at Tools.GetPosition(0, 4).
				Player.transform.position += Vector3.left * 3;
				health.TakeDamage(Hurt(100, TankType.Enemy1));
				Assert.False(Player.gameObject.activeSelf);
				// The third death uses the last life, so there is no respawn to check.
				if (death == 3) break;
				// The life text starts at 2, so it reads 1 after the first death and 0 after the
				// second.
				Assert.Equal((2 - death).ToString(), Text("Player1Life"));
				// Still hidden at 2.9 s and back by 3.1 s, so the respawn comes between them.
				Host.Wait(2.9f);
				Assert.False(Player.gameObject.activeSelf);
				Host.Wait(0.2f);
				// Each death costs one grade: 5 drops to 4 after the first death and to 3 after
				// the second, and health comes back full.
				Assert.Equal((true, Tools.GetPosition(0, 4), 5 - death, 100), (Player.gameObject.activeSelf, Player.transform.position, Player.CurrentGrade, health.CurrentHealthy));
				Assert.True(Player.shield.activeSelf);
				// The respawn shield absorbs a hit that would kill, and it is gone 3 s later.
				health.TakeDamage(Hurt(100, TankType.Enemy1));
				Assert.Equal(100, health.CurrentHealthy);
				Host.Wait(3);
				Assert.False(Player.shield.activeSelf);
			}
			// The loss text appears within 1.1 s of the last death.
			Host.Wait(1.1f);
			Assert.Equal("GAME OVER", Text("WinOrLoseText"));
			Assert.False(Player.gameObject.activeSelf);
		}

		[Fact]
		public void WinningNeverLowersTheUnlockedStageAndTheLastStageHasNoNext()
		{
			// Stage 5 is already open, so winning stage 1 must not pull the stored value back to
			// 2.
			PlayerPrefs.SetInt("ClassicalMapUnlockStage", 5);
			// Stage 35 is the last stage, so its win must leave Next Stage unpressable, while
			// stage 1 offers it.
			foreach (var (stage, next) in new[] { ("1", true), ("35", false) })
			{
				Play(stage);
				KillAll();
				Host.Wait(1.1f);
				Assert.Equal("YOU WIN!", Text("WinOrLoseText"));
				Assert.Equal(next, Host.CanPress(Find<Button>("NextStageButton")));
				Assert.Equal(5, PlayerPrefs.GetInt("ClassicalMapUnlockStage"));
			}
			// Later tests assume only stage 1 is unlocked.
			PlayerPrefs.SetInt("ClassicalMapUnlockStage", 1);
		}

		[Fact]
		public void OneKillInTreasureRateDropsATreasureWeightedByItsPriority()
		{
			Play("1");
			Assert.True(WaitFor(() => Enemies.Count > 0));
			EnemyHandler wreck = Enemies[0];
			// The paused tank stays alive and serves as the wreck on every trial, since
			// OnEnemyDestroyed is called directly with no real kill.
			wreck.RpcPause();
			TreasureManager treasures = TreasureManager.Instance;
			Assert.Equal(ValueManager.Instance.easy.treasureRate, treasures.probability);
			int[] dropped = new int[7];
			for (int i = 0; i < 2100; i++)
			{
				// Clearing the previous drop keeps at most one Treasure in the scene, so
				// SingleOrDefault below does not throw.
				treasures.ResetTreasures();
				treasures.OnEnemyDestroyed(TankType.Player1, wreck);
				Treasure shown = Object.FindObjectsOfType<Treasure>().SingleOrDefault();
				if (shown != null) dropped[shown.index]++;
			}
			int[] priorities = Example.Scenes.TreasurePrefabs.Select(t => t.GetComponent<Treasure>().priority).ToArray();
			// The bounds expect about 700 drops in 2100 tries, roughly one in three, at the easy
			// rate.
			Assert.InRange(dropped.Sum(), 600, 800);
			// Each type expects its priority's share of 700, assuming the seven priorities add up
			// to 12, within ±30%; priority × 700 / 12 uses integer division first, so priority 2
			// gives 116, checked between 81.2 and 150.8.
			for (int i = 0; i < 7; i++) Assert.InRange(dropped[i], priorities[i] * 700 / 12 * 0.7f, priorities[i] * 700 / 12 * 1.3f);
		}

		[Fact]
		public void TheShovelsIronWallLastsTenSecondsFromTheLastShovel()
		{
			Play("1");
			// Last picks the newest iron wall clone in the scene.
			Transform iron = Host.Objects.Last(g => g.name == "IronWallParent(Clone)").transform;
			Transform bricks = GameObject.Find("BrickWallParent").transform;
			Take(TreasureType.Shovel);
			Host.Wait(0.5f);
			// Half a second after the shovel, the iron wall is raised to y 0 and the bricks are
			// sunk to -2.2.
			Assert.Equal((0f, -2.2f), (iron.position.y, bricks.position.y));
			Host.Wait(5);
			// The second shovel is taken 5.6 s after the first.
			Take(TreasureType.Shovel);
			Host.Wait(6);
			// At 11.7 s the wall is still up, past ten seconds from the first shovel, so the
			// second one restarted the timer.
			Assert.Equal(0f, iron.position.y);
			Host.Wait(4.5f);
			// At 10.6 s after the second shovel, iron and bricks have swapped back.
			Assert.Equal((-2.2f, 0f), (iron.position.y, bricks.position.y));
		}
	}
}
