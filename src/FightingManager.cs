/*
 * Runs one battle from the host side: it prepares a stage, restarts the network host, spawns the
 * players, tracks lives and kills, and decides win or loss. LoadAsHost starts the Loading
 * coroutine, which clears the last round, starts the host, waits for player1, builds the map, nav
 * mesh, pool and spawner, and then runs Connect to wait for a second player. Gameplay code reports
 * back through PlayerDestroyed, EnemyDestroyed, EnemysCleared and EagleDestroyed, and results and
 * HUD values go out as Rpc calls on player1 or player2. UI callbacks act directly on the host and
 * fall back to FightingUIManager on a client. The static connectOver flag links Loading, Connect,
 * Player2Join and StopWaitPlayer2.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace TankMission
{
    /// <summary>
    /// 战斗管理器
    /// </summary>
    public class FightingManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so it refers to the most recently awakened manager.
        /// </summary>
        public static FightingManager Instance { get; private set; }
        /// <summary>
        /// 战斗UI管理器
        /// </summary>
        public FightingUIManager fightingUIManager;
        /// <summary>
        /// 玩家1
        /// </summary>
        public PlayerHandler player1;
        /// <summary>
        /// 玩家2
        /// </summary>
        public PlayerHandler player2;
        /// <summary>
        /// 网络
        /// </summary>
        public GameObject networkFighting;
        /// <summary>
        /// 是否为host
        /// </summary>
        public bool isHost;
        /// <summary>
        /// 游戏加载完再轮到玩家复活的延迟时间
        /// </summary>
        public float playerRebornDelay = 3f;
        /// <summary>
        /// 刷出敌人后，继续生成敌人摄像机浏览到老鹰的时间
        /// </summary>
        public float overlookTime = 2f;
        /// <summary>
        /// 老鹰受伤显示红色特效的持续时间
        /// </summary>
        public float takeDamageEffectDuration = 0.5f;
        // 对应关卡玩家数据
        private StageInf currentStageInf;
        /// <summary>
        /// Lives are reset to playerMaxLife on every load, but AddPlayerTank adds to them with no
        /// upper limit, so a helmet can take a player past this value.
        /// </summary>
        private int playerMaxLife = 3;
        private int player1Life = 3;
        private int player2Life = 3;
        // 游戏是否已失败
        private bool hasLose;
        // 下一关及其解锁状态缓存
        private int? nextStage;
        /// <summary>
        /// Both caches are filled lazily by GetNextStage and IsNextStageUnlock and cleared in
        /// Loading, so they are worked out once per stage.
        /// </summary>
        private bool? isNextStageUnlock;
        // 老鹰受伤显示红色
        private Graphic takeDamageEffectIma;
        // 敌人被摧毁事件
        public delegate void EnemyDestroyedEventHandler(TankType attacker, EnemyHandler enemy);
        /// <summary>
        /// Raised by EnemyDestroyed before the HUD count and the per-player kill counters are
        /// updated.
        /// </summary>
        public event EnemyDestroyedEventHandler OnEnemyDestroyed;
        // 时钟道具协程
        private Coroutine clockCor;

        #region 数据

        /// <summary>
        /// 自定义关卡敌人数量
        /// </summary>
        public int customMapEnemyCount = 35;

        #region 道具

        /// <summary>
        /// 打蓝克可免疫伤害的时间
        /// </summary>
        [Space]
        [Header("道具作用时间")] 
        public float playerShieldEffectTime = 10f;

        /// <summary>
        /// 时钟冰冻敌人持续时间
        /// </summary>
        public float clockTreasureEffectTime = 10f;

        /// <summary>
        /// 铲子加固老鹰家的持续时间
        /// </summary>
        public float IronWallEffectTime = 10f;

        #endregion

        #endregion

        private void Awake()
        {
            Instance = this;

            takeDamageEffectIma = GameObject.Find("EagleDamagedImage").GetComponent<Graphic>();
            // Builds one reusable tween that fades the image to full alpha over
            // takeDamageEffectDuration and then plays itself backwards to fade out.
            // SetAutoKill(false) keeps it alive so Alarm can replay it with DOPlayForward, and
            // Pause stops it from running now.
            takeDamageEffectIma.DOFade(1f, takeDamageEffectDuration)
                .SetAutoKill(false)
                .OnComplete(() => takeDamageEffectIma.DOPlayBackwards()).Pause();
        }

        // 地图名
        private string currentMapName = "1";
        // 地图类型
        private MapType currentMapType = MapType.Classical;
        // 根据进入选择地图创建房间
        public void LoadAsHost(string name, MapType mapType)
        {
            // Set before Loading starts, so Restart, Pause and Continue already take their host
            // branches during loading.
            isHost = true;
            networkFighting.SetActive(true);
            // 如果点了新开游戏，停止正在联机的协程
            StopAllCoroutines();

            // 通知玩家2重连
            if (player2 != null)
                player2.RpcPlayer2Reconnect();

            if (mapType == MapType.Classical)
            {
                // ValueManager is configured here from the map type, before the Loading coroutine
                // runs.
                ValueManager.Instance.SetClassical(name);
            }
            else
            {
                ValueManager.Instance.SetCustom();
            }
            StartCoroutine(Loading(name, mapType));
        }
        // 加载错误标志
        private bool isLoading;
        /// <summary>
        /// Watchdog: if isLoading is still true 10 seconds after it starts, it shows the error tip,
        /// waits 1.5 seconds and quits the application. It uses real-time waits so that it keeps
        /// counting while Time.timeScale is 0.
        /// </summary>
        private IEnumerator CheckLoadError()
        {
            isLoading = true;
            yield return new WaitForSecondsRealtime(10f);
            if (isLoading)
            {
                fightingUIManager.ShowLoadError();
                yield return new WaitForSecondsRealtime(1.5f);
                Application.Quit();
            }
        }
        // 加载游戏
        private IEnumerator Loading(string name, MapType mapType)
        {
            fightingUIManager.ShowLoadingPanel();
            // Runs alongside Loading, which clears isLoading near its end to disarm the watchdog.
            StartCoroutine(CheckLoadError());
            if (player2 != null)
            {
                // 如果上次玩家2没有退出就开始新游戏，需要等待
                yield return new WaitForSecondsRealtime(.2f);
            }
            // 重置连接状态
            connectOver = false;

            // Clears the loss flag and the next-stage caches so the new stage recomputes them.
            hasLose = false;
            nextStage = null;
            isNextStageUnlock = null;

            player1Life = playerMaxLife;
            player2Life = playerMaxLife;

            player1DestroyEnemyCount = 0;
            player2DestroyEnemyCount = 0;

            // 重置摄像机
            FightingCamera.Instance.ResetTrans();
            // 道具重置，停止随机生成
            TreasureManager.Instance.ResetTreasures();
            RandomTreasure.Instance.Stop();
            
            #region 关关卡，清除所有数据

            // Stops a running clock effect so that its timer cannot resume enemies in the new
            // stage.
            if (clockCor != null) StopCoroutine(clockCor);
            ObjectPool.Instance.Clear();
            EnemySpawner.Instance.Clear();
            IceEffecter.Clear();
            Explosion.Clear();
            #endregion

            // 关闭之前的host
            if (NetworkManager.singleton.isNetworkActive)
                NetworkManager.singleton.StopHost();
            // 还没关闭客户端就开启host端口会占用，导致报错。
            while (IsPortUsed())
            {
                // Polls once per frame until no local TCP listener holds the port, so StartHost
                // does not fail on a port the old host still holds.
                print("端口被占用");
                yield return null;
            }
            // Keeps looping each frame after this until the player1 field is non-null.
            NetworkManager.singleton.StartHost();
            // 等待玩家1生成
            while (!player1)
                yield return null;
            // With immediate set to true, player1 is reborn one frame later, not after
            // playerRebornDelay.
            StartCoroutine(RebornPlayer(player1, true));

            #region 获得地图并加载

            currentMapName = name;
            currentMapType = mapType;
            if (mapType == MapType.Classical)
            {
                // For classical maps the name is the stage number; int.Parse throws if it is not
                // numeric.
                currentStageInf = GameDataManager.GetStageInf(int.Parse(name));
            }
            else
            {
                currentStageInf = GetCustomMapStageInf();
            }
            var map = GameDataManager.GetMap(currentMapName, currentMapType);
            // The map is built from the data for the chosen name and type; custom maps get random
            // enemy counts from GetCustomMapStageInf.
            GameMapManager.GetInstance().BuildForFighting(map);

            #endregion

            // Lets one frame pass after the map is built before the nav mesh collects the scene's
            // meshes.
            yield return null;


            GameNavMeshBuilder.Instance.Build();
            ObjectPool.Instance.Build(currentStageInf);
            // The spawner starts from currentStageInf, the same stage data that sized the pool
            // just before.
            EnemySpawner.Instance.StartSpawn(currentStageInf);


            // 更新敌人数 （并告诉玩家2）
            player1.RpcUpdateStageName(currentMapName);
            // Sends the stage name, both life totals and the remaining enemy count to the HUD for
            // the new round.
            player1.RpcUpdatePlayerLifeShow(player1Life, player2Life);
            player1.RpcUpdateEnemyCount(EnemySpawner.Instance.RemainEnemy);

            yield return null;
            // From here on the watchdog in CheckLoadError will not quit the game.
            isLoading = false;
            fightingUIManager.HideLoadingPanel();

            // Without player2, Connect sets timeScale to 0 and shows the wait panel before its
            // first yield, and that happens before Continue runs.
            StartCoroutine(Connect());

            // 继续游戏
            Continue();
            // Continue tells a connected player2 to resume, and the host's time is then frozen
            // again. With no player2, Connect sets it back to 1 after player 2 joins or the wait
            // is cancelled.
            Time.timeScale = 0f;
        }
        // 是否被占用
        private bool IsPortUsed()
        {
            // Returns true when any active TCP listener on the local machine uses NetworkManager's
            // configured networkPort.
            int port = NetworkManager.singleton.networkPort;
            System.Net.NetworkInformation.IPGlobalProperties ipGlobalProperties = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties();
            System.Net.IPEndPoint[] tcpListenerConnections = ipGlobalProperties.GetActiveTcpListeners();
            foreach (System.Net.IPEndPoint tcpListenerConnection in tcpListenerConnections)
            {
                if (tcpListenerConnection.Port == port)
                {
                    return true;
                }
            }
            return false;
        }
        #region 响应事件
        // 玩家被摧毁
        public void PlayerDestroyed(TankType player)
        {
            // Example: if player1Life goes from 1 to 0 in a solo game, the game is lost. In a
            // two-player game it is lost only if player2 has no lives left and zero health;
            // otherwise player1 gets RpcLifeUseUp. If lives go from 3 to 2, player1 respawns after
            // playerRebornDelay unless the game is already lost.
            if (player == TankType.Player1)
            {
                // 从冰冻敌人列表中去除
                IceEffecter.Remove(player1.gameObject);

                // The pre-decrement means the check sees the life count that remains after this
                // death.
                if (--player1Life <= 0)
                {
                    // 单机模式直接game over
                    if (player2 == null)
                    {
                        hasLose = true;
                        Lose(false);
                    }
                    // player2 如果这个时候掉线了就直接game over。
                    else if (player2Life <= 0 && player2.GetComponent<Healthy>().CurrentHealthy <= 0)
                    {
                        hasLose = true;
                        Lose(false);
                    }
                    else
                    {
                        player1.RpcLifeUseUp();
                    }
                }
                else
                {
                    if (!hasLose)
                        StartCoroutine(RebornPlayer(player1));
                    else
                        return;
                }
            }
            else
            {
                // 从冰冻敌人列表中去除
                IceEffecter.Remove(player2.gameObject);

                if (--player2Life <= 0)
                {
                    // This branch has no solo-game check, because reaching it requires player2 to
                    // exist.
                    if (player1Life <= 0 && player1.GetComponent<Healthy>().CurrentHealthy <= 0)
                    {
                        hasLose = true;
                        Lose(false);
                    }
                    else
                    {
                        player2.RpcLifeUseUp();
                    }
                }
                else
                {
                    if (!hasLose)
                        StartCoroutine(RebornPlayer(player2));
                    else
                        return;
                }
            }
            // Life totals for both players are pushed together through player1's Rpc.
            player1.RpcUpdatePlayerLifeShow(player1Life, player2Life);
        }

        // 玩家摧毁敌人数
        private int player1DestroyEnemyCount, player2DestroyEnemyCount;

        /// <summary>
        /// 玩家重生<br/>
        /// immediate代表是否马上重生玩家
        /// </summary>
        private IEnumerator RebornPlayer(PlayerHandler player, bool immediate = false)
        {
            // The immediate path waits one frame. The delayed path uses scaled time, so a paused
            // game also holds back the respawn.
            if (immediate)
            {
                yield return null;
            }
            else
            {
                yield return new WaitForSeconds(playerRebornDelay);
            }

            // Guards against a player object that has gone, for example player2 after leaving
            // during the delay.
            if (player != null)
                player.RpcBorn();
        }

        // 敌人被摧毁
        public void EnemyDestroyed(TankType player, EnemyHandler enemy)
        {
            // 触发事件
            if (OnEnemyDestroyed != null)
                OnEnemyDestroyed(player, enemy);
            // 更新显示摧毁的敌人数量
            player1.RpcUpdateEnemyCount(EnemySpawner.Instance.RemainEnemy);
            // 更新摧毁数
            if (player == TankType.Player1)
                player1DestroyEnemyCount++;
            else
                player2DestroyEnemyCount++;
        }

        // 敌人被摧毁完
        public void EnemysCleared()
        {
            // Stops player control, then waits one scaled second before declaring a win. If the
            // eagle falls during that second, hasLose blocks the win.
            StopControl();
            StartCoroutine(waitForResult());
        }
        // 检测游戏胜利状态
        private IEnumerator waitForResult()
        {
            yield return new WaitForSeconds(1f);
            if (!hasLose)
                Win();
        }

        // 老鹰被摧毁
        public void EagleDestroyed()
        {
            StopControl();
            // Lose(true) turns the camera to the base before the result panel appears.
            Lose(true);
            hasLose = true;
        }
        // 警告
        public void Alarm()
        {
            // Replays the paused fade tween from Awake; its OnComplete fades it back out.
            takeDamageEffectIma.DOPlayForward();
            FightingCamera.Instance.PlayAlarm();
        }
        #endregion

        #region 游戏UI事件回调
        public void Restart()
        {
            if (isHost)
            {
                // Time scale is restored first because a pause or a game-over state may have left
                // it at 0.
                Time.timeScale = 1f;
                LoadAsHost(currentMapName, currentMapType);
                if (player2 != null)
                    player2.RpcRestartGame();
            }
            else
            {
                // On a client this only resets the panels; OnRestartButton calls Restart again
                // only on the host, so the two do not loop.
                fightingUIManager.OnRestartButton();
            }
        }
        public void NextStage()
        {
            if (isHost)
            {
                Time.timeScale = 1f;
                // A new stage loads only for classical maps whose next stage is unlocked, but
                // player2 is told to restart in either case.
                if (currentMapType == MapType.Classical && IsNextStageUnlock())
                    LoadAsHost(GetNextStage().ToString(), MapType.Classical);

                if (player2 != null)
                    player2.RpcRestartGame();
            }
            else
            {
                fightingUIManager.OnRestartButton();
            }
        }
        // 自定义关卡
        private StageInf GetCustomMapStageInf()
        {
            var stageInf = new StageInf();
            var type = TankType.Enemy1;
            for (int i = 0; i < customMapEnemyCount; i++)
            {
                // Random.Range with int arguments excludes the maximum, so each enemy is one of
                // the TankType values 2 to 5. With 35 enemies, those 35 are spread randomly over
                // four types.
                type = (TankType)Random.Range(2, 6);
                stageInf.SetCount(type, stageInf.GetCount(type) + 1);
            }
            return stageInf;
        }

        // 暂停游戏
        public void Pause()
        {
            if (isHost)
            {
                // The host freezes time for everyone; a client's pause only opens its own panel,
                // with continue disabled.
                Time.timeScale = 0f;
                if (player2 != null)
                    player2.RpcPauseGame();
            }
            else
            {
                fightingUIManager.OnPauseButton(false);
            }
        }
        // 继续游戏
        public void Continue()
        {
            if (isHost)
            {
                Time.timeScale = 1f;
                if (player2 != null)
                    player2.RpcContinueGame();
            }
            else
            {
                fightingUIManager.OnContinueButton();
            }
        }

        // 游戏结束后不再能移动和开火
        private void StopControl()
        {
            // Pausing the player objects stops movement and firing once the round has been
            // decided.
            player1.RpcPause();
            if (player2 != null)
                player2.RpcPause();
        }
        private void RevertControl()
        {
            player1.RpcContinue();
            if (player2 != null)
                player2.RpcContinue();
        }
        #endregion

        /// <summary>
        /// 战斗结果
        /// </summary>
        public void Win()
        {
            // The next-stage button on a win needs only a following stage to exist, because this
            // win unlocks it right after.
            player1.RpcShowGameOverPanel(true, hasNextStage(), player1DestroyEnemyCount, player2DestroyEnemyCount);
            if (currentMapType == MapType.Classical)
                UnlockNextStage();
        }
        /// <summary>
        /// 游戏失败
        /// </summary>
        public void Lose(bool isEagleDestroyed)
        {
            // isEagleDestroyed decides whether the camera looks at the base first.
            StartCoroutine(LoseGame(isEagleDestroyed));
        }
        // 游戏失败协程
        private IEnumerator LoseGame(bool lookBase)
        {
            if (lookBase)
            {
                FightingCamera.Instance.LookBase();
            }
            // A real-time wait, so the panel still appears if time has been frozen.
            yield return new WaitForSecondsRealtime(1f);
            // After a loss, the next-stage button is enabled only if the next stage exists and was
            // already unlocked.
            player1.RpcShowGameOverPanel(false, hasNextStage() && IsNextStageUnlock(), player1DestroyEnemyCount, player2DestroyEnemyCount);
        }
        // 是否还有下一关
        private bool hasNextStage()
        {
            if (currentMapType == MapType.Custom)
                return false;
            int currentStage;
            // A non-numeric name counts as stage 0, so it is treated as having a next stage.
            // Example: "12" returns true and "35" returns false.
            if (!int.TryParse(currentMapName, out currentStage))
                currentStage = 0;
            if (currentStage >= classicalMapCount)
                return false;

            return true;
        }
        private int classicalMapCount = 35;
        // 解锁下一局
        private void UnlockNextStage()
        {
            int nextStage = GetNextStage();
            // Example: current stage 4 gives next stage 5. If the stored unlock is 3, it becomes
            // 5; if it is already 6, nothing changes. A next stage above classicalMapCount, such
            // as 36, is never stored.
            if (nextStage <= PlayerPrefs.GetInt(Config.CLASSICAL_MAP_UPLOCK_STAGE_KEY, 1))
                return;

            if (nextStage <= classicalMapCount)
            {
                // 设置解锁标志
                PlayerPrefs.SetInt(Config.CLASSICAL_MAP_UPLOCK_STAGE_KEY, nextStage);
            }
        }
        private bool IsNextStageUnlock()
        {
            if (isNextStageUnlock == null)
            {
                int unlockStage = PlayerPrefs.GetInt(Config.CLASSICAL_MAP_UPLOCK_STAGE_KEY, 1);
                int nextStage = GetNextStage();
                // Example: a stored unlock of 5 and a next stage of 5 give true, and the result is
                // cached until the next load.
                isNextStageUnlock = unlockStage >= nextStage;
            }
            return isNextStageUnlock.Value;
        }
        // 获取下一局
        private int GetNextStage()
        {
            if (nextStage == null)
            {
                int currentStage;
                // "7" gives 8, and any non-numeric name gives 2.
                if (int.TryParse(currentMapName, out currentStage))
                    nextStage = currentStage + 1;
                else
                    nextStage = 2;
            }
            return nextStage.Value;
        }
        #region 游戏开始的协程。
        // 返回主菜单
        public void StartScene()
        {
            StartCoroutine(startScene());
        }
        private IEnumerator startScene()
        {
            if (isHost)
            {
                // 调试点击debug只有服务端一个client时。发现玩家1为null
                if (player1 == null)
                {
                    Time.timeScale = 1f;
                    GameSceneManager.Instance.LoadStartScene();
                    yield break;
                }

                // 服务器端调用，玩家2客户端被摧毁。
                player1.RpcStartScene();
                GameMapManager.GetInstance().ClearMap();
                GameMapManager.GetInstance().SceneChange();
                // 等待玩家2收到通知后再关闭host
                if (player2 != null)
                    yield return new WaitForSecondsRealtime(.2f);
                NetworkManager.singleton.StopHost();
            }
            else
            {
                // The client side only disconnects itself and loads the start scene.
                NetworkManager.singleton.StopClient();
                NetworkServer.DisconnectAll();
            }
            Time.timeScale = 1f;
            GameSceneManager.Instance.LoadStartScene();
        }
        #endregion

        // 获得头盔，增加玩家生命
        public void AddPlayerTank(TankType player)
        {
            if (player == TankType.Player1)
                player1Life++;
            else
                player2Life++;
            // Resends both life totals so that the HUD shows the extra life.
            player1.RpcUpdatePlayerLifeShow(player1Life, player2Life);
        }
        // 获得炸弹，摧毁屏幕上所有敌人
        public void BombTaken(TankType player)
        {
            EnemySpawner.Instance.DestroyedAll(player);
        }
        // 获得时钟，暂停产生敌人，敌人行为
        public void ClockTaken()
        {
            // Restarting the coroutine restarts the full duration. Example: a second clock picked
            // up 4 seconds into the first keeps enemies paused until 10 seconds after the second
            // pickup.
            if (clockCor != null)
                StopCoroutine(clockCor);
            clockCor = StartCoroutine(ColckEffect());
        }
        // 时钟道具作用
        private IEnumerator ColckEffect()
        {
            EnemySpawner.Instance.PauseAll();

            yield return new WaitForSeconds(clockTreasureEffectTime);
            // Scaled wait, so time spent paused does not count toward the clock effect.
            EnemySpawner.Instance.ContinueAll();
        }
        // 获得铲子，把老鹰周围的砖块变成铁块
        public void ShovelTaken()
        {
            GameMapManager.GetInstance().SetIronWall(IronWallEffectTime);
        }
        // buttle通信
        public void EnemyFire(GameObject bullet, float bulletForce, Vector3 spawnPos, Vector3 forward, Quaternion rotation)
        {
            // 发送给客户端，但是客户端接受会触发功能
            NetworkServer.Spawn(bullet);
            // The bullet is spawned on the server first, so the Rpc can refer to a networked
            // object.
            player1.RpcEnemyFire(bullet, bulletForce, spawnPos, forward, rotation);
        }
        #region player2 connect
        // 记录是否连接完成
        private static bool connectOver = false;

        /// <summary>
        /// Keeps a coroutine waiting, checked each frame, until the static connectOver flag becomes
        /// true.
        /// </summary>
        class WaitForConnectOver : CustomYieldInstruction
        {
            public override bool keepWaiting
            {
                get { return !connectOver; }
            }
        }
        // 玩家2连接
        public void Player2Join()
        {
            // Ends Connect's wait, then respawns player2 on the next frame and gives control back.
            connectOver = true;

            StartCoroutine(RebornPlayer(player2, true));

            player2.RpcSetPlayer2();
            RevertControl();
        }
        // 玩家2连接退出
        public void Player2Disconnect()
        {
            fightingUIManager.ShowPlayer2Disconnect();
            // If player1 has already run out of lives, the departed partner can no longer keep the
            // game going, so it is lost.
            if (player1Life <= 0)
            {
                hasLose = true;
                Lose(false);
            }
        }
        // stop wait player2.
        public void StopWaitPlayer2()
        {
            // Used by the single-play button to end Connect's wait with no second player.
            connectOver = true;
        }

        // 等待玩家2连接
        private IEnumerator Connect()
        {
            // Only waits when no player2 exists; the room is announced through network discovery,
            // with a 0.1 real-second gap between Initialize and StartAsServer.
            if (player2 == null)
            {
                Time.timeScale = 0f;
                fightingUIManager.ShowWaitPlayer2Panel();

                // 开启房间广播
                MyNetworkDiscovery.Instance.Initialize();
                yield return new WaitForSecondsRealtime(.1f);
                MyNetworkDiscovery.Instance.StartAsServer();

                yield return new WaitForConnectOver();
                
                // 玩家2加入后停止广播
                MyNetworkDiscovery.Instance.StopBroadcast();

                fightingUIManager.HideWaitPlayer2Panel();

                // Control is held for overlookTime real seconds while time is still frozen, and
                // then the camera, treasures and HUD are reset for the start of play.
                StopControl();
                yield return new WaitForSecondsRealtime(overlookTime);
                Time.timeScale = 1f;
                player1.RpcCameraResetTrans();
                player1.RpcCameraStartFollow();
                player1.RpcResetTreasure();
                player1.RpcUpdateStageName(currentMapName);
                player1.RpcUpdatePlayerLifeShow(player1Life, player2Life);
                player1.RpcUpdateEnemyCount(EnemySpawner.Instance.RemainEnemy);
                // 单人模式开始随机生成道具
                if (player2 == null)
                {
                    RandomTreasure.Instance.StartRandom();
                }

                RevertControl();
            }
            else yield return null;
        }
        #endregion
        #region player2 reconnect
        // 玩家2重连
        public void Player2Reconnect()
        {
            FightingCamera.Instance.ResetTrans();
            // Client side: it drops the current client and searches for the host again through
            // discovery while the loading panel shows.
            NetworkManager.singleton.StopClient();

            fightingUIManager.ShowLoadingPanel();
            MyNetworkDiscovery.Instance.Initialize();
            MyNetworkDiscovery.Instance.StartAsClient();
        }
        #endregion
    }
}
