/*
 * Keeps this object at a fixed offset from the local player's tank, picking player1 when this side
 * is host and player2 otherwise. The offset is measured against player1 in Start, so both players
 * are followed with that same offset. RandomMove offers a wander around the start position, and
 * logdata holds one log message and stack for drawing in OnGUI.
 */
using UnityEngine;
using TankMission;
using UnityEngine.Networking;//Network

public class Preview : MonoBehaviour {

    public ObjectList list;
    public GameObject selecting;

    private int quality = 0;
    //偏移位置
    private Vector3 initPos;
    private Vector3 targetPos;
    //移动速度
    public float speed = 0.2f;
    //扩散范围
    public float range = 20f;
    private Camera mainCamera;

    #region 跟随逻辑
    private GameObject folowTarget;

    public GameObject player1;//开始界面使用
    public GameObject player2;
    private Vector3 folowOffset;

    #endregion

    void Start()
    {
        // Wander targets are chosen around this start position.
        initPos = transform.position;
        SetNewTarget();
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        folowTarget = player1;
        #region 跟随逻辑
        // Offset from this object to player1 at start; FolowPlayer subtracts it to keep the same
        // relative placement.
        folowOffset =folowTarget.transform.position - transform.position;

        #endregion
    }
    /// <summary>
    /// 使用联网的跟随逻辑
    /// </summary>
    void LateUpdate()
    {
        FolowPlayer();
    }
    private void FolowPlayer()
    {
        // Runs every LateUpdate, after tanks have moved this frame; FightingManager.Instance must
        // exist.
        folowTarget = TankMission.FightingManager.Instance.isHost ? player1 : player2;
        transform.position =folowTarget.transform.position- folowOffset;
    }
    private void SetNewTarget()
    {
        // The target stays within plus or minus range of initPos on x and z; y is unchanged.
        targetPos = initPos;
        targetPos.x += Random.Range(-range, range);
        targetPos.z += Random.Range(-range, range);
    }
    private void RandomMove()
    {
        // Exact equality: a new target is picked only once both axes have fully arrived.
        if (transform.position == targetPos)
        {
            SetNewTarget();
        }
        Vector3 pos = transform.position;
        // Each axis moves at most speed per call.
        pos.x = Mathf.MoveTowards(pos.x, targetPos.x, speed);
        pos.z = Mathf.MoveTowards(pos.z, targetPos.z, speed);
        transform.position = pos;
    }

    void OnGUI()
    {
    }

}
//logdata对象
public class logdata
{
    public string output = string.Empty;	//日志打印
    public string stack = string.Empty; 	//调用堆栈

    private GUIStyle gs = new GUIStyle();
    public logdata()
    {
        // Font size used by both labels in Show.
        gs.fontSize = 25;
    }

    ///<summary>
    ///更新日志信息
    ///</summary>
    ///<param name="o">日志打印</param>
    ///<param name="s">调用堆栈</param>
    public static logdata Init(string o, string s)
    {

        logdata data = new logdata();
        data.output = o;
        data.stack = s;

        return data;
    }

    /// <summary>
    /// 输出日志在OnGUI里
    /// </summary>
    public void Show()
    {
        // GUILayout calls only work while OnGUI is running.
        GUILayout.Label(output, this.gs);
        GUILayout.Label(stack, this.gs);
    }
}
