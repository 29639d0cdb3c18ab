/*
 * Shows or hides its own object; Program wires btnClose to CloseLevelPanel.
 */
using UnityEngine;

public class LevelPanel : MonoBehaviour
{
    //打开关卡界面
    public void OpenLevelPanel()
    {
        this.gameObject.SetActive(true);
    }
    //关闭关卡界面
    public void CloseLevelPanel()
    {
        this.gameObject.SetActive(false);
    }
}
