/*
 * Tip popup for one locked skin. Whoever enables it sets tipSkinType and index first; OnEnable
 * then shows the skin sprite, its unlock threshold and the player's progress. A rewarded
 * "skin_try" ad grants the skin: it records a timed unlock with LimitTimeMgr, marks the skin owned
 * in the saved dictionary and updates the matching cell in Grids.
 */
using UnityEngine;
using UnityEngine.UI;
using WFramework;

public class SkinTipPanel : MonoBehaviour
{
    public Image skinImg;
    public Text txtInfo;
    public Text txtTiaoJian;
    public Button closeBtn;
    public SkinType tipSkinType;
    public int index;
    public Button limitSkinBtn;
    public GameObject Grids;
    private void Awake()
    {
        limitSkinBtn.onClick.AddListener(GetLimitTimeSkinByVideo);
    }
    private void OnEnable()
    {
        // The try button appears only when the ad reports ready at the moment the panel is
        // enabled; readiness is not checked again while the panel stays open.
        if (welvabex.LyAds.isAdReady("skin_try"))
        {
            limitSkinBtn.gameObject.SetActive(true);
        }
        else
        {
            limitSkinBtn.gameObject.SetActive(false);
        }
        // index must be 0 to 4 to fit the GameData arrays; any other tipSkinType leaves the
        // previous image and texts in place.
        if(tipSkinType== SkinType.GunSkin)
        {
            skinImg.GetComponent<Image>().sprite = GetGunSkinImg(GameData.gunFile[index]);
            txtInfo.text = "获得星星数达到" + GameData.GunJieSuoArray[index];
            // Progress reads as current/needed; for example, 12 stars against a threshold of 20
            // shows "12/20".
            txtTiaoJian.text = DataManager.GetInstance().GameData.GetMaxStar() + "/" + GameData.GunJieSuoArray[index];
        }
       else if (tipSkinType == SkinType.scenceSkin)
        {
            skinImg.GetComponent<Image>().sprite = GetScenceSkinImg(GameData.scenceFile[index]);
            txtInfo.text = "达到"+GameData.ScenceJieSuoArray[index]+"关";
            txtTiaoJian.text = DataManager.GetInstance().GameData.maxPassLv + "/" + GameData.ScenceJieSuoArray[index];
        }
    }
    private void Start()
    {
        closeBtn.onClick.AddListener(CloseBtnClick);
    }
    Sprite GetGunSkinImg(string name)
    {
        // Returns null when no sprite exists at that path.
        return Resources.Load("Prefabs/UI/UIIcon/GunSkin/" + name, typeof(Sprite)) as Sprite;
    }
    Sprite GetScenceSkinImg(string name)
    {
        return Resources.Load("Prefabs/UI/UIIcon/ScenceSkin/" + name, typeof(Sprite)) as Sprite;
    }
    void CloseBtnClick()
    {
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Background music is stopped only when the ad really opens. It is restarted when the ad
    /// closes, rewarded or not.
    /// </summary>
    void GetLimitTimeSkinByVideo()
    {
        welvabex.OpenAdResultCallback openAdResultCallback = delegate (bool isSucces)
        {
            if (isSucces)
            {
                MonoSingleton<MusicMgr>.Instance.StopBgMusic();
            }
        };

        welvabex.OnAdCloseCallback onAdCloseCallback = delegate (bool isReward)
        {
            if (isReward)
            {
                if (tipSkinType == SkinType.GunSkin)
                {
                    LimitTimeMgr.Instance.SetVideoSkinTime(GameData.gunFile[index]);
                    // The dictionary key is the same gunFile string, so ownership lands in the
                    // record that Data serializes.
                    DataManager.GetInstance().GameData.GunSkinDic[GameData.gunFile[index]] = true;
                    // Grids children must follow gunFile order so the child index matches; child 3
                    // of that cell is hidden once the skin is owned.
                    Grids.transform.GetChild(index).GetComponent<SkinItemCol>().isOwen = true;
                    Grids.transform.GetChild(index).GetChild(3).gameObject.SetActive(false);
                    Grids.transform.GetChild(index).GetComponent<SkinItemCol>().ChooseCurrentGunSkin();
                }
                else if (tipSkinType == SkinType.scenceSkin)
                {
                    LimitTimeMgr.Instance.SetVideoSkinTime(GameData.scenceFile[index]);
                    DataManager.GetInstance().GameData.ScenceSkinDic[GameData.scenceFile[index]] = true;
                    // Same steps as the gun branch, using scene keys and ChooseCurrentSceneSkin.
                    Grids.transform.GetChild(index).GetComponent<SkinItemCol>().isOwen = true;
                    Grids.transform.GetChild(index).GetChild(3).gameObject.SetActive(false);
                    Grids.transform.GetChild(index).GetComponent<SkinItemCol>().ChooseCurrentSceneSkin();
                }
                gameObject.SetActive(false);
            }
            MonoSingleton<MusicMgr>.Instance.StartBgMusic();
        };
        welvabex.LyAds.openAd("skin_try", openAdResultCallback, onAdCloseCallback);
    }
}
