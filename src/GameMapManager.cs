/*
 * Builds and tracks the live game objects for a map grid and drives the base defence walls. One
 * persistent instance is created from a Resources prefab, and Init makes a persistent ObjectParent
 * that holds every spawned tile. BuildForFighting starts a battle: it forces the base layout into
 * the grid, instantiates each cell through the factory, groups the brick walls around the base
 * under one parent and tags the base objects. Two paused, reusable tweens, one raising a
 * network-spawned iron wall parent and one sinking the brick wall parent, are played forward and
 * then backward by the IronWall coroutine so the base walls swap for a while.
 */
using UnityEngine;
using TankMission;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Networking;

namespace TankMission
{
public class GameMapManager : MonoBehaviour {

    /// <summary>
    /// Element grid mirrored from the last InstantiateObject per cell; DeleteObject resets a cell's
    /// type to Empty.
    /// </summary>
    public MapElement[,] currentMap = new MapElement[Config.MAP_LENGTH, Config.MAP_LENGTH];
    /// <summary>
    /// Spawned object per cell, null where the factory created nothing.
    /// </summary>
    public GameObject[,] currentMapInstances = new GameObject[Config.MAP_LENGTH, Config.MAP_LENGTH];
    private static GameMapManager instance = null;
    private TankGameObjectFactory tankGameObjectFactory;

    [HideInInspector]
    public GameObject objectParent;//地图元素父级

    /// <summary>
    /// Holds the brick walls around the base so a single tween moves them together.
    /// </summary>
    private GameObject brickWallParent;//基地墙父级

    private string baseTag = "Base";
    private List<Transform> baseWall = new List<Transform>();//基地墙对象列表
    /// <summary>
    /// Shared by both wall tweens.
    /// </summary>
    private float tweenDuration = 0.5f;//动画持续时间
    public GameObject ironWallParentPrefab;//铁墙父级prefab
    private GameObject ironWallParent;//铁墙父级
    private Coroutine ironWallCorutine;//铁墙协程

    private GameMapManager()
    {
    }

    //单例
    public static GameMapManager GetInstance()
    {
        // Lazily instantiates the "GameMapManager" prefab from Resources and keeps it across
        // scenes; the prefab must carry this component, and its Awake runs Init.
        if (instance == null)
        {
            GameObject prefab = Resources.Load<GameObject>("GameMapManager");
            GameObject newObj = GameObject.Instantiate(prefab);
            GameObject.DontDestroyOnLoad(newObj);
            instance = newObj.GetComponent<GameMapManager>();
        }
        return instance;
    }

    private void Init()
    {
        // Needs a TankGameObjectFactory on the same object; the brick wall parent sits under
        // ObjectParent so it survives scene loads along with it.
        tankGameObjectFactory = GetComponent<TankGameObjectFactory>();
        objectParent = new GameObject("ObjectParent");
        brickWallParent = new GameObject("BrickWallParent");
        brickWallParent.transform.parent = objectParent.transform;
        DontDestroyOnLoad(objectParent);
    }



    /// <summary>
    /// Order matters: SetBase edits the grid before LoadMap instantiates it, UpdateBaseWallList
    /// reads the instances LoadMap just created, and tagging runs after the walls are reparented so
    /// everything under brickWallParent gets the base tag.
    /// </summary>
    public void BuildForFighting(MapElement[,] map)
    {
        // 上一场战斗的铁墙父级及其动画
        if (ironWallParent)
        {
            // Kills the old tween before destroying so it does not keep driving a destroyed
            // transform.
            ironWallParent.transform.DOKill();
            Destroy(ironWallParent);
        }
        ironWallParent = Instantiate(ironWallParentPrefab);
        ironWallParent.transform.parent = objectParent.transform;
        // Prebuilds a paused linear rise to Y 0; SetAutoKill(false) keeps the tween after it
        // completes so IronWall can replay it forward and backward.
        ironWallParent.transform.DOMoveY(0f, tweenDuration).SetAutoKill(false).SetEase(Ease.Linear).Pause();
        // Spawns the iron wall parent on connected clients through UNet, which needs an active
        // server.
        NetworkServer.Spawn(ironWallParent);

        // A timer left from the previous battle would otherwise play the new walls backward.
        if (ironWallCorutine != null)
        {
            StopCoroutine(ironWallCorutine);
        }
        // The array is a reference, so SetBase's edits reach the caller's grid.
        SetBase(ref map);
        LoadMap(map);
        UpdateBaseWallList();
        SetBaseObjectsTag();
    }

    void Awake()
    {
        Init();
    }
    ///<summary>当进入新Scene的时候，停止铁墙协程</summary>
    public void SceneChange()
    {
        // Requires BuildForFighting to have run, since ironWallParent is null before that;
        // rewinding returns both wall parents to their starting heights.
        if (ironWallCorutine != null)
        {
            StopCoroutine(ironWallCorutine);
        }
        ironWallParent.transform.DORewind();
        brickWallParent.transform.DORewind();
    }
    /// <summary>
    /// About half the cells get a random type from 2 to 12 and rotation 0 to 3, since integer
    /// Random.Range excludes its maximum; the rest keep the default element.
    /// </summary>
    public MapElement[,] getTestMap()
    {
        MapElement[,] map = new MapElement[Config.MAP_LENGTH, Config.MAP_LENGTH];
        for (int i = 0; i < map.GetLength(0); i++)
        {
            for (int j = 0; j < map.GetLength(1); j++)
            {
                if (Random.Range(0, 2) == 1)
                {
                    //不产生水
                    map[i, j].type =(ObjectType)Random.Range(2, 13);
                    map[i, j].rotation = (Rotation)Random.Range(0, 4);
                }


            }
        }
        return map;
    }
    public void LoadMap(MapElement[,] map)
    {
        // Clearing first destroys each cell's previous object before InstantiateObject overwrites
        // its slot in currentMapInstances.
        ClearMap();
        for (int i = 0; i < map.GetLength(0); i++)
        {
            for (int j = 0; j < map.GetLength(1); j++)
            {
                InstantiateObject(map[i, j], i, j);

            }
        }
    }

    /// <summary>
    /// Iterates the currentMap bounds; DeleteObject leaves each cell's rotation as it was.
    /// </summary>
    public void ClearMap()
    {
        for (int i = 0; i < currentMap.GetLength(0); i++)
        {
            for (int j = 0; j < currentMap.GetLength(1); j++)
            {
                DeleteObject(i, j);
            }
        }
    }

    public void DeleteObject(int row, int col)
    {
        Destroy(currentMapInstances[row, col]);
        currentMap[row, col].type = ObjectType.Empty;
    }
    //返回创建的对象
    public GameObject InstantiateObject(MapElement mapElement, int row, int col)
    {
        //写到工厂中，工厂得到的时候实例化
        GameObject createdObject = tankGameObjectFactory.Create(mapElement, row, col);
        // The factory may return null; the element and the possibly null instance are still
        // recorded, so currentMap reflects the requested grid.
        if (createdObject)
        {
            // Tools.GetPosition converts the grid row and column to the world position.
            createdObject.transform.position = Tools.GetPosition(row, col);
            createdObject.transform.parent = objectParent.transform;
        }
        currentMapInstances[row, col] = createdObject;
        currentMap[row, col] = mapElement;
        return createdObject;
    }

    /// <summary>
    /// IMPORTANT!: 注意顺序
    /// </summary>
    public void SetBase(ref MapElement[,] map)
    {
        // Fixed base layout: clears the cells beside the base, puts the eagle at (0, 6) ringed by
        // half and quarter bricks, and clears three player spawn cells on row 12, so MAP_LENGTH
        // must be at least 13.
        map[0, 4].type = ObjectType.Empty;
        map[0, 4].rotation = Rotation.A;
        map[0, 8].type = ObjectType.Empty;
        map[0, 8].rotation = Rotation.A;
        //----
        //墙
        map[0, 5].type = ObjectType.BrickHalf;
        map[0, 5].rotation = Rotation.B;
        //老巢
        map[0, 6].type = ObjectType.Eagle;
        map[0, 6].rotation = Rotation.A;
        //墙
        map[0, 7].type = ObjectType.BrickHalf;
        map[0, 7].rotation = Rotation.D;
        //墙
        map[1, 5].type = ObjectType.BrickQuarter;
        map[1, 5].rotation = Rotation.C;
        map[1, 6].type = ObjectType.BrickHalf;
        map[1, 6].rotation = Rotation.C;
        map[1, 7].type = ObjectType.BrickQuarter;
        map[1, 7].rotation = Rotation.D;
        
        //玩家出生点
        map[12, 0].type = ObjectType.Empty;
        map[12, 0].rotation = Rotation.A;
        map[12, 6].type = ObjectType.Empty;
        map[12, 6].rotation = Rotation.A;
        map[12, 12].type = ObjectType.Empty;
        map[12, 12].rotation = Rotation.A;
    }

    /// <summary>
    /// 更新基地墙对象列表
    /// </summary>
    private void UpdateBaseWallList()
    {
        // Rewinds first so brickWallParent is at its start height before walls are reparented;
        // reparenting keeps world positions, so a lowered parent would leave the walls offset once
        // the tween resets. It then collects whichever of the five wall cells around the eagle
        // exist.
        brickWallParent.transform.DORewind();
        baseWall.Clear();


        if (currentMapInstances[0, 5]) //基地左边墙
        {
            baseWall.Add(currentMapInstances[0, 5].transform);
        }
        if (currentMapInstances[0, 7]) //右
        {
            baseWall.Add(currentMapInstances[0, 7].transform);
        }
        if (currentMapInstances[1, 5]) //左上
        {
            baseWall.Add(currentMapInstances[1, 5].transform);
        }
        if (currentMapInstances[1, 6]) //中
        {
            baseWall.Add(currentMapInstances[1, 6].transform);
        }
        if (currentMapInstances[1, 7]) //右
        {
            baseWall.Add(currentMapInstances[1, 7].transform);
        }
        //设置父级
        foreach (var item in baseWall)
        {
            item.parent = brickWallParent.transform;
        }

        // Replaces the previous tween with a paused linear sink to Y -2.2, played together with
        // the iron wall rise.
        brickWallParent.transform.DOKill();
        brickWallParent.transform.DOMoveY(-2.2f, tweenDuration).SetAutoKill(false).SetEase(Ease.Linear).Pause();

    }
    /// <summary>
    /// 启动铁墙协程
    /// </summary>
    /// <param name="disappearTime">铁墙变为砖墙的时间</param>
    public void SetIronWall(float disappearTime)
    {
        // A second call stops the running timer, so the full disappearTime restarts from now.
        if (ironWallCorutine != null)
        {
            StopCoroutine(ironWallCorutine);
        }
        ironWallCorutine = StartCoroutine(IronWall(disappearTime));
    }

    /// <summary>
    /// Plays both tweens forward (iron up, brick down), waits disappearTime seconds, then plays
    /// them backward to bring the brick walls back.
    /// </summary>
    private IEnumerator IronWall(float disappearTime)
    {

        ironWallParent.transform.DOPlayForward();//光滑上升铁墙
        brickWallParent.transform.DOPlayForward();

        yield return new WaitForSeconds(disappearTime);

        ironWallParent.transform.DOPlayBackwards();//光滑下沉铁墙
        brickWallParent.transform.DOPlayBackwards();
    }

    private void SetBaseObjectsTag()
    {
        // The eagle cell and every object under brickWallParent get the base tag.
        if (currentMapInstances[0, 6])
        {
            SetAllTag(currentMapInstances[0, 6].transform);//Eagle
        }
        SetAllTag(brickWallParent.transform);
    }
    /// <summary>
    /// 递归设置全部子对象标签为base,即只有基地有base的标签
    /// </summary>
    /// <param name="t">父级</param>
    private void SetAllTag(Transform t)
    {
        // Recursion reaches every descendant, including nested children of wall prefabs.
        t.tag = baseTag;
        for (int i = 0; i < t.childCount; i++)
        {
            SetAllTag(t.GetChild(i));
        }
    }
}
}
