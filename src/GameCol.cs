using UnityEngine;

/// <summary>
/// The game scene's controller. It loads the save before the menu reads it and puts the cannon back
/// where it stood when the scene opened.
/// </summary>
public class GameCol : MonoBehaviour
{
    public static GameCol Instance;
    //炮台
    public Transform player;
    private Vector3 startPosition;

    private void Awake()
    {
        Instance = this;
        DataManager.GetInstance().LoadByJson();
        startPosition = player.position;
    }

    //炮台退回原位
    public void PaoTuiHou()
    {
        player.position = startPosition;
    }
}
