/*
 * Persistent scene switcher that shows a curtain image while loading the start, map select,
 * construction or fighting scene by build index. The first instance survives scene loads and
 * becomes Instance, and any later copy destroys itself, so each scene can hold one without
 * duplicates. On creation it applies stored shadow and sound preferences, writing defaults when
 * none are stored. AdManager hooks run before the matching loads, and the hosted fight load waits
 * for the async scene before handing the map to FightingManager.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System.Collections;
namespace TankMission
{
    public class GameSceneManager : MonoBehaviour
    {

        public static GameSceneManager Instance { get; private set; }

        //true if player created at least one actual instance of GameSceneManager.
        private static bool hasInstance = false;

        public GameObject startSceneCurtainImage;
        /// <summary>
        /// Build indices passed to SceneManager.
        /// </summary>
        private const int START = 0;
        private const int FIGHTING = 1;
        private const int MAP_SELECT = 2;
        private const int CONSTRUCTION = 3;

        private void Awake()
        {
            // Only the first Awake registers; a later object with this script is destroyed so
            // Instance keeps pointing at the persistent one.
            if (!hasInstance)
            {
                DontDestroyOnLoad(gameObject);//mark the game object which is attached this script as DontDestroyOnLoad
                Instance = this;
                hasInstance = true;
                InitPlayerPrefs();
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// initinate player prefs, includes setting bgsound and soundeffects
        /// </summary>
        private void InitPlayerPrefs()
        {
            // -1 means the key was never stored; on first run DISABLE is saved and shadows are
            // turned off.
            int isShadowOpen = PlayerPrefs.GetInt(Config.SHADOW_OPEN_KEY,-1);
            if (isShadowOpen == -1)
            {
                PlayerPrefs.SetInt(Config.SHADOW_OPEN_KEY, Config.DISABLE);
                QualitySettings.shadows = ShadowQuality.Disable;
            }else if (isShadowOpen == Config.OPEN)
            {
                QualitySettings.shadows = ShadowQuality.All;
            }
            else
            {
                QualitySettings.shadows = ShadowQuality.Disable;
            }
            // Sound defaults to on: the first run stores OPEN, and any stored value other than
            // OPEN turns sound off.
            int isSoundOpen=PlayerPrefs.GetInt(Config.SOUND_OPEN_KEY,-1);
            if (isSoundOpen == -1)
            {
                PlayerPrefs.SetInt(Config.SOUND_OPEN_KEY, Config.OPEN);
                Config.openSound = true;
            }
            else if (isSoundOpen == Config.OPEN)
            {
                Config.openSound = true;
            }
            else
            {
                Config.openSound = false;
            }
        }
        private void SetSound()
        {
           
        }



        public void LoadMapSelectScene()
        {
            StartCoroutine(LoadSceneCor(MAP_SELECT));
        }

        public void LoadConstructionScene()
        {
            AdManager.Instance.OnLoadCustomScene();

            StartCoroutine(LoadSceneCor(CONSTRUCTION));
        }
        ///<summary>联网使用，开始场景使用同步Load而戏曲Map以及联机地图的时候使用异步Load，静默的加载其他东西</summary>
        public void LoadStartScene()
        {
            AdManager.Instance.OnLoadStartScene();

            StartCoroutine(LoadSceneCor(START));
            // Stops the client after scheduling the load, so networked play ends when going back
            // to the start scene.
            if (NetworkManager.singleton.isNetworkActive)
            {
                NetworkManager.singleton.StopClient();
            }
        }
        public void LoadFightScene(string name,MapType mapType)
        {
           
            AdManager.Instance.OnLoadFightingScene();
            // The async load starts before the curtain coroutine; StartDelay hands the name and
            // map type to FightingManager once loading finishes.
            AsyncOperation async = SceneManager.LoadSceneAsync(FIGHTING);
            StartCoroutine(StartDelay(async, name, mapType));
        }
        ///<summary>联机使用</summary>
        public void LoadFightScene()
        {
            AdManager.Instance.OnLoadFightingScene();
            StartCoroutine(LoadSceneCor(FIGHTING));
        }
        private IEnumerator StartDelay(AsyncOperation ao,string name, MapType mapType)
        {
            startSceneCurtainImage.SetActive(true);
            
           
            yield return null;
            // Yielding an AsyncOperation resumes only when loading is done, so
            // FightingManager.Instance belongs to the new scene.
            yield return ao;
            FightingManager.Instance.LoadAsHost(name, mapType);

            SetSound();
            yield return null;
            startSceneCurtainImage.SetActive(false);
        }
        private IEnumerator LoadSceneCor(int scene)
        {
            // Shows the curtain and yields a frame so it is drawn before the synchronous load;
            // after one more frame it is hidden.
            startSceneCurtainImage.SetActive(true);
            yield return null;
            SceneManager.LoadScene(scene);

            SetSound();
            yield return null;
            startSceneCurtainImage.SetActive(false);

        }
    }
}
