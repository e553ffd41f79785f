/*
 * One entry in the map select list: it locks itself unless the stored unlocked stage reaches its
 * map number, and on click loads that classical map into the fight scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TankMission;

namespace TankMission
{
/// <summary>
/// 地图选择列表的单项脚本，对应脚本而成的预制体包含文字图片，0001表示第一张地图
/// </summary>
public class MapItem : MonoBehaviour
{
    public int map = 0;
    private Transform lockTran;
    private bool isLock = true;
    private Button button;

    void Awake()
    {
        // Second child is the lock overlay shown while the map is locked.
        lockTran = transform.GetChild(1);
        button = GetComponent<Button>();
    }
    void Start()
    {
        // The stored unlocked stage defaults to 1: with 3 stored, maps 1 to 3 are open and map 4
        // is locked.
        isLock =  PlayerPrefs.GetInt(Config.CLASSICAL_MAP_UPLOCK_STAGE_KEY,1)<map;

        lockTran.gameObject.SetActive(isLock);
        button.interactable = !isLock;
    }
    /// <summary>
    /// 点击选择按钮后开始加载战斗场景。
    /// </summary>
    public void OnMapSelect()
    {
        // The number becomes the map name, so map 3 loads Classical map "3".
        GameSceneManager.Instance.LoadFightScene(map.ToString(),MapType.Classical);
    }
}
}
