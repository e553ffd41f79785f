/*
 * Checks the enemy tanks' behaviour-tree tasks. Two tests start a real stage-1 fight through the
 * menus and watch three spawned enemies move, aim and fire. Others run single tasks (Aim, IsAlive,
 * Enemy1Flee) on bare objects. The rest check how the difficulty multipliers scale each enemy's
 * values, and how the clock pickup pauses and later resumes every tree.
 */
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Example;
using TankMission;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Tests
{
	public class EnemyAiTests
	{
		/// <summary>
		/// The three spawn cells are on row 12, at columns 0, 6 and 12.
		/// </summary>
		private static readonly Vector3[] Spawns = { Tools.GetPosition(12, 0), Tools.GetPosition(12, 6), Tools.GetPosition(12, 12) };

		private static List<EnemyHandler> Enemies() { return Object.FindObjectsOfType<EnemyHandler>().Where(e => e.gameObject.activeInHierarchy).ToList(); }

		/// <summary>Create, stage 1, Single Play, until three enemies are out.</summary>
		private static List<EnemyHandler> StartFight()
		{
			Session.Load(0, 0.1f);
			Session.Run("click CreateButton");
			Host.Wait(2);
			Session.Run("click MapItem1");
			Host.Wait(3);
			Assert.Equal("", Session.Run("click SinglePlayButton"));
			// Waits up to 20 one-second steps for all three enemies to be active.
			for (int i = 0; i < 20 && Enemies().Count < 3; i++) Host.Wait(1);
			Assert.Equal(3, Enemies().Count);
			return Enemies();
		}

		[Fact]
		public void EnemiesLeaveTheirSpawnPointsAimAtThePlayerAndFire()
		{
			StartFight();
			var flying = new List<Enemy1Bullet>();
			var angles = new List<float>();
			for (int frame = 0; frame < 600; frame++)
			{
				Host.Frame();
				var now = Object.FindObjectsOfType<Enemy1Bullet>().Where(b => b.enabled).ToList();
				GameObject player = GameObject.FindWithTag("Player");
				// Each bullet fired this frame: its heading against the way to the player.
				if (frame > 0 && player != null) foreach (Enemy1Bullet bullet in now.Except(flying))
				{
					// Each new bullet is credited to the enemy tank nearest to it.
					Vector3 tank = Enemies().Select(e => e.transform.position).OrderBy(p => (p - bullet.transform.position).sqrMagnitude).First();
					Vector3 to = player.transform.position - tank, v = bullet.GetComponent<Rigidbody>().velocity;
					to.y = v.y = 0;
					angles.Add(Vector3.Angle(v, to));
				}
				flying = now;
			}
			// At least one enemy has moved more than a grid width from every spawn point.
			Assert.Contains(Enemies(), e => Spawns.All(s => Vector3.Distance(s, e.transform.position) > Config.GRID_WIDTH));
			Assert.NotEmpty(angles);
			// Aim ends within its 5 degrees of a goal up to aimRate off the player.
			float most = ValueManager.Instance.targetValues.enemyValues.aimRate + 5.1f;
			Assert.All(angles, a => Assert.True(a <= most, a.ToString()));
		}

		[Fact]
		public void AimStopsWithinEpsilonOfAnOffsetGoalAndIsAliveNeedsHealth()
		{
			Session.Load(0, 0.1f);
			Transform turret = new GameObject("Turret").transform;
			GameObject target = new GameObject("Target", typeof(EnemyHealthy));
			target.transform.position = new Vector3(0, 5, 10);
			var aim = new Aim { target = target, tankTurret = turret, angleSpeed = 60 };
			turret.rotation = Quaternion.Euler(0, 4, 0);
			// The target lies straight ahead at yaw 0, so 4 degrees counts as aimed and the turret
			// is not moved.
			Assert.Equal(TaskStatus.Success, aim.OnUpdate());
			Assert.Equal(4, turret.eulerAngles.y, 2);
			turret.rotation = Quaternion.Euler(0, 30, 0);
			Assert.Equal(TaskStatus.Running, aim.OnUpdate());
			// At 30 degrees the task keeps running and turns the turret one degree toward the goal
			// in this update.
			Assert.Equal(29, turret.eulerAngles.y, 2);
			aim.aimMaxOffset = 30;
			turret.rotation = Quaternion.identity;
			// With an offset of up to 30 degrees, 40 updates must pass through Running and end
			// within 30 degrees of the target.
			var status = Enumerable.Range(0, 40).Select(i => aim.OnUpdate()).ToList();
			Assert.Contains(TaskStatus.Running, status);
			Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(turret.eulerAngles.y, 0)), 0, 30);
			// An empty shared target makes Aim fail.
			aim.target = new SharedGameObject();
			Assert.Equal(TaskStatus.Failure, aim.OnUpdate());

			var alive = new IsAlive { target = target };
			alive.OnStart();
			Assert.Equal(TaskStatus.Success, alive.OnUpdate());
			target.GetComponent<EnemyHealthy>().CurrentHealthy = 0;
			Assert.Equal(TaskStatus.Failure, alive.OnUpdate());
			// IsAlive fails both for a target without EnemyHealthy and for an empty target.
			foreach (IsAlive none in new[] { new IsAlive { target = new GameObject("NoHealth") }, new IsAlive { target = new SharedGameObject() } })
			{
				none.OnStart();
				Assert.Equal(TaskStatus.Failure, none.OnUpdate());
			}
		}

		[Fact]
		public void FleeLooksAheadTurnsBeforeDrivingAndEndsFarEnoughAway()
		{
			Session.Load(0, 0.1f);
			GameObject mate = new GameObject("Mate"), tank = new GameObject("Tank", typeof(NavMeshAgent));
			mate.transform.position = new Vector3(10, 0, 12);
			tank.transform.position = new Vector3(10, 0, 10);
			// The tank is kept inactive while the tree is added, so the tree starts only after its
			// root is set.
			tank.SetActive(false);
			var patrol = new Enemy1Patrol { waypoints = new List<GameObject> { mate } };
			BehaviorTree tree = tank.AddComponent<BehaviorTree>();
			tree.root = new Enemy1Flee { target = mate, patrolTask = patrol, fleedDistance = 6, speed = 5, angularSpeed = 90 };
			tank.SetActive(true);
			Host.Frame();
			NavMeshAgent agent = tank.GetComponent<NavMeshAgent>();
			// The flee goal lies directly away from the mate, 5 units behind the tank at z = 5.
			Assert.Equal(new Vector3(10, 0, 5), agent.destination);
			Host.Wait(1);
			// The tank starts facing +z, toward the mate, so it must turn 180 degrees. At 90
			// degrees a second that alone takes two seconds, so it has not moved after one.
			Assert.Equal(new Vector3(10, 0, 10), tank.transform.position);
			Assert.True(tree.isRunning);
			Host.Wait(2);
			Assert.True(tank.transform.position.z < 10);
			Host.Wait(2);
			Assert.False(tree.isRunning);
			// The task ends when the tank is about fleedDistance (6) from the mate, with the agent
			// stopped.
			Assert.InRange(Vector3.Distance(tank.transform.position, mate.transform.position), 6, 6.2f);
			Assert.True(agent.isStopped);
		}

		[Fact]
		public void DifficultyMultipliesEachEnemysOwnTreeValues()
		{
			List<EnemyHandler> enemies = StartFight();
			EnemyValues easy = ValueManager.Instance.easy.enemyValues;
			foreach (EnemyHandler e in enemies)
			{
				EnemyHandler prefab = Scenes.EnemyPrefabs[e.enemyType - TankType.Enemy1].GetComponent<EnemyHandler>();
				// Each speed, aim and reload value is the prefab's value times the easy
				// multiplier. aimRate is copied, not multiplied.
				Assert.Equal(prefab.MoveSpeed * easy.moveSpeedMultiple, e.MoveSpeed, 3);
				Assert.Equal(prefab.RotateSpeed * easy.rotateSpeedMultiple, e.RotateSpeed, 3);
				Assert.Equal(prefab.AimSpeed * easy.aimSpeedMultiple, e.AimSpeed, 3);
				Assert.Equal(prefab.ReloadTime * easy.reloadTimeMultiple, e.ReloadTime, 3);
				Assert.Equal(easy.aimRate, e.AimRate);
			}
			EnemyHandler fast = Scenes.EnemyPrefabs[1].GetComponent<EnemyHandler>();
			float speed = fast.MoveSpeed;
			EnemyHandler copy = Object.Instantiate(fast);
			ValueManager.Instance.targetValues = ValueManager.Instance.difficult;
			ValueManager.Instance.SetEnemyValue(copy);
			// Applying the values twice compounds, giving speed × m × m, while the prefab keeps
			// its own speed.
			ValueManager.Instance.SetEnemyValue(copy);
			float twice = ValueManager.Instance.difficult.enemyValues.moveSpeedMultiple;
			Assert.Equal(speed * twice * twice, copy.MoveSpeed, 3);
			Assert.Equal(speed, fast.MoveSpeed);
			Object.Destroy(copy.gameObject);
			Assert.True(Scenes.EnemyPrefabs[3].GetComponent<EnemyHealthy>().maxHealthy > Scenes.EnemyPrefabs[0].GetComponent<EnemyHealthy>().maxHealthy);
			Assert.True(speed > Scenes.EnemyPrefabs[0].GetComponent<EnemyHandler>().MoveSpeed);
		}

		[Fact]
		public void TheClockPausesEveryEnemyTreeAndResumesItAfterTenSeconds()
		{
			List<EnemyHandler> enemies = StartFight();
			FightingManager.Instance.ClockTaken();
			Host.Frame();
			Vector3[] at = enemies.Select(e => e.transform.position).ToArray();
			System.Func<float> moved = () => enemies.Select((e, i) => Vector3.Distance(e.transform.position, at[i])).Max();
			// Right after the clock is taken, every tree is paused and every agent stopped.
			Assert.All(enemies, e => Assert.True(e.GetComponent<BehaviorTree>().isPaused && e.GetComponent<NavMeshAgent>().isStopped));
			Host.Wait(9.5f);
			// After 9.5 seconds the enemies have barely moved. By 14.5 seconds every tree runs
			// again and at least one enemy has moved over 2 units.
			Assert.True(moved() < 1, "at most pushed by a blast");
			Host.Wait(5);
			Assert.All(enemies, e => Assert.True(e.GetComponent<BehaviorTree>().isRunning));
			Assert.True(moved() > 2);
		}
	}
}
