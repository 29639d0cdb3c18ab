using UnityEngine;

/// <summary>
/// On the cannon: one child per gun skin, named as in GameData.gunFile; only the skin in use is shown.
/// </summary>
public class GunCol : MonoBehaviour
{
    private void Start()
    {
        ChangeSkin(DataManager.GetInstance().GameData.defaultGunSkin);
    }

    public void ChangeSkin(int index)
    {
        foreach (Transform skin in transform)
        {
            skin.gameObject.SetActive(skin.name == GameData.gunFile[index]);
        }
    }
}
