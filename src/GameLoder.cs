/*
 * Boots the game: keeps this object alive across scene changes, checks the app signature and only
 * then starts the SDK, splash and resume ads, analytics and leaderboard registration. Apart from
 * that check, it asks a remote service for a per-project switch and stores whether the red packet
 * is on in a static flag that other code can read. It then loads the game scene. The leaderboard
 * upload retries itself every minute until it reports success.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using welvabex;

public class GameLoder : MonoBehaviour
{
    float delaty = 0.1f;
    private static string projectID = null;
    private static string _url;
    public static bool isOpenRedPacket;

    private void Awake()
    {
        // Keeping the object across scene loads lets the rank retry coroutine keep running after
        // GameScence replaces this scene.
        DontDestroyOnLoad(this);
    }
    private void Start()
    {
        if (LyGames.checkSignature())
        {
            Debug.Log("Check Signature: Valid");
            Init();
            print("SDK 初始化");
        }
        else
        {
            LyGames.showToast("签名无效");
        }
        // This runs even when the signature check fails, so the switch request and the scene load
        // happen either way.
        projectID = LyGames.getPrjectId();
        _url = "https://xyx.switch-service.example/lwgame/get_game_switch?game=" + projectID;

        Debug.Log(projectID);
        StartCoroutine("GetText");
    }

    private void Init()
    {
        SdkLoader.init();
        LyAnalytics.eventNum("game_start");
        LyAds.openAd("sysplash", (bool isSuccess) =>
        {
            if (isSuccess)
            {
                LyAnalytics.eventNum("count_splash");
            }
        }, null);
        LyGames.setOnAwakenListener(() => {
            LyAds.openAd("sysawaken", (bool isSuccess) =>
            {
                if (isSuccess)
                {
                    //覆盖计数
                    LyAnalytics.eventNum("count_awaken");
                }
            });
        });
        QualitySettings.vSyncCount = 0;
        // With vSync off, -1 lets the platform choose its default frame rate.
        Application.targetFrameRate = -1;
        InitRank();
    }
    private void InitRank()
    {
        // Random.Range with int arguments excludes the upper bound, so the guest suffix runs from
        // 1000 to 9998, and each retry builds a new name.
        UserInfo userInfo = new UserInfo()
        {
            userName = "游客" + Random.Range(1000, 9999),
            sex = 0,
            headImgUrl = "" + 0,
            score_all = "" + 0,
            score_week = "" + 0
        };
        //设置用户的默认保底信息
        GameRank.setDefaultUserInfo(DataManager.GetInstance().mode_id, userInfo);
        GameRank.updateRankInfo(DataManager.GetInstance().mode_id, "all", (int retCode) =>
        {
            Debug.Log("UpdateRankInfo retCode: " + retCode);
            // Any non-zero code schedules another full InitRank after 60 seconds, with no limit on
            // retries.
            if (retCode == 0)
            {

            }
            else
            {
                //上传积分信息如果失败的话60秒后重试
                StartCoroutine(UpdateRankInfoDelay());
            }
        });
    }
    IEnumerator UpdateRankInfoDelay()
    {
        yield return new WaitForSeconds(60f);
        InitRank();
    }

    private void LoadNextScence()
    {
        SceneManager.LoadScene("GameScence");
    }

    private IEnumerator GetText()
    {
        WWW getData = new WWW(_url);
        yield return getData;
        // On a request error, isOpenRedPacket keeps the value it already had, which is false
        // unless it was set earlier.
        if (getData.error != null)
        {
            Debug.Log(getData.error);
        }
        else
        {
            ResultObj obj;
            try
            {
                obj = JsonConvert.DeserializeObject<ResultObj>(getData.text);
            }
            catch (JsonException e)
            {
                Debug.Log(e.Message);
                // A default struct has null data, so it falls through to the last branch below.
                obj = new ResultObj();
            }
            Debug.Log(obj.data);

            // Only "1" turns the red packet on. "0", any other value, a body that is not JSON and
            // a failed request all leave it off.
            if (obj.data == "0")
            {
                isOpenRedPacket = false;
            }
            else if (obj.data == "1")
            {
                isOpenRedPacket = true;
            }
            else
            {
                isOpenRedPacket = false;
            }
        }

        // This is reached after both the error and the success path. Invoke finds the method by
        // name, so renaming LoadScence stops the scene from loading.
        Invoke("LoadScence", 0.7f);
    }

    public struct ResultObj
    {
        public string code;/*状态值*/
        public string data;/*是否有红包*/
    }

    private void LoadScence()
    {
        SceneManager.LoadScene("GameScence");
    }
}
