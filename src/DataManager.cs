/*
 * Lazily created singleton that owns the live Data record and its JSON file under
 * Application.persistentDataPath, and wraps GameRank calls for the player's profile and rank list.
 * GameData stays null until LoadByJson runs, which reads the file or creates and saves defaults;
 * callers then change fields on GameData and call SaveByJson to write the whole record back.
 */
using System.IO;
using LitJson;
using UnityEngine;
using welvabex;
using System;
using System.Collections.Generic;

public class DataManager
{
    private static DataManager instance;
    public Data GameData;
    private string defaultJsonPath = Application.persistentDataPath + "/GameData11.json";//路径版本控制
    private UserInfo userInfo;
    public string mode_id = "kxps";
    public static DataManager GetInstance()
    {
        if (instance == null)
        {
            instance = new DataManager();
        }
        return instance;
    }
    //id_name_sex,head_url,score
    public UserInfo UserInfo
    {
        // Fetches from GameRank on every read instead of returning the cached field; an exception
        // is logged and rethrown.
        get 
        {
            try
            {
                userInfo = GameRank.getSelfInfo(mode_id);
            }
            catch (Exception e)
            {
                Debug.Log(e);
                throw;
            }
           
            return userInfo; 
        }
        set
        {
            // The field is set before the submit, so it holds the new value even when the submit
            // fails or throws.
            userInfo = value;
            try
            {
                GameRank.submitUserInfo(mode_id, userInfo, delegate (int retCode)
                {
                    // A return code of 0 counts as success and is only logged; any other code
                    // shows a fixed toast.
                    if (retCode == 0)
                    {
                        Debug.Log("submit USER INFO SUCCESS" + "\n" + "UserInfo: User_id: " + userInfo.userId + " User_name: " + userInfo.userName + " Sex: "
                + userInfo.sex + " Head_id: " + userInfo.headImgUrl + " Score: " + userInfo.score_all + " Score_week: " + userInfo.score_week + " Diamonds: "
                + GameRank.getSelfGoods(mode_id, 1001, 0));
                    }
                    else
                    {
                        LyGames.showToast("网络错误，请检查网络");
                    }
                });
            }
            catch (Exception e)
            {
                Debug.Log(e);
                throw;
            }
        }
    }
    public List<RankItem> WeekRankItemList
    {
        get
        {
            // Queries GameRank afresh on every read with the "all" argument; a null result is
            // returned as is.
            List<RankItem> list = GameRank.getRankInfo(mode_id, "all");
            if (list != null)
            {
                Debug.Log("Acquired RankInfo's length: " + list.Count);
            }
            return list;
        }
    }

    //使用JSON存储数据（写入数据）
    public void SaveByJson()
    {
        //数据转换为Json格式的字符串
        string jsonStr = JsonMapper.ToJson(GameData);
        //将字符串存储到本地
        StreamWriter sw = new StreamWriter(defaultJsonPath);
        //关闭文件
        sw.Write(jsonStr);
        sw.Close();
        Debug.Log(defaultJsonPath);
    }
    //使用Json加载数据（读取数据）
    public void LoadByJson()
    {
        if (File.Exists(defaultJsonPath))
        {
            //读取数据存储到游戏数据中
            StreamReader sr = new StreamReader(defaultJsonPath);
            string dataJsonStr = sr.ReadToEnd();
            sr.Close();
            //转为对象
            GameData = JsonMapper.ToObject<Data>(dataJsonStr);
        }
        else
        {
            //使用初始数据，如果没有数据可以直接new一份数据
            GameData = new Data();
            // Writing the defaults at once means the next launch finds the file and takes the read
            // branch.
            SaveByJson();
        }
    }

}
