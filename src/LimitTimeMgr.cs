using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Deadlines of the skins tried by video, kept in PlayerPrefs under the skin's file name so the save
/// file keeps its format.
/// </summary>
public class LimitTimeMgr
{
    private static LimitTimeMgr instance;
    /// <summary>
    /// How long a video trial lasts.
    /// </summary>
    public const double VideoSkinHours = 24;

    public static LimitTimeMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LimitTimeMgr();
            }
            return instance;
        }
    }

    public void SetVideoSkinTime(string name)
    {
        SetVideoSkinDeadline(name, DateTime.Now.AddHours(VideoSkinHours).ToString("o", CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// An empty deadline clears the trial.
    /// </summary>
    public void SetVideoSkinDeadline(string name, string deadline)
    {
        PlayerPrefs.SetString(name, deadline);
    }

    /// <summary>
    /// True only when a stored deadline has passed.
    /// </summary>
    public bool CheckVideoSkin(string name)
    {
        string deadline = PlayerPrefs.GetString(name, string.Empty);
        return deadline != string.Empty && DateTime.Parse(deadline, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) < DateTime.Now;
    }
}
