/*
 * Map select screen controls: Escape or the return button goes back to the start scene, and the
 * forward button plays a tip built from the developing image and text.
 */
using UnityEngine;
using TankMission;
using UnityEngine.UI;
using DG.Tweening;

namespace TankMission
{
public class SelectMapCanvas : MonoBehaviour {
    public RawImage developingBG;
    public Text developingText;
    void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnReturnButton();
        }
    }
    public void OnReturnButton()
    {
        GameSceneManager.Instance.LoadStartScene();
    }
    public void OnForwardButton()
    {
        Tools.GetShowTipSequence(developingBG,developingText,1f).PlayForward();
    }
}
}
