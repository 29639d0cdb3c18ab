// Stand-in for the welvabex SDK: signature check (always refuses), toasts, settings, promotion,
// rewarded ads, analytics, the rank service, its main-thread queue and crash log. The rank service
// keeps one store per mode in a JSON file (WELVABEX_RANK_STORE, default rank_store.json in the data
// folder), so other players can be put in it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace welvabex
{
    public delegate void OpenAdResultCallback(bool isSuccess);
    public delegate void OnAdCloseCallback(bool isReward);

    public interface IPromoteAppData
    {
        bool open();
        string getIconPath();
    }

    public class UserInfo
    {
        public string userId;
        public string userName;
        public int sex;
        public string headImgUrl;
        public string score_all;
        public string score_week;
    }

    public class RankItem
    {
        public string userName;
        public string score;
        public int rankId;
        internal string userId;
    }

    public static class LyGames
    {
        static readonly string[] badWords = { "fuck", "shit", "傻逼", "草泥马" };
        internal static Action awakenListener;

        /// <summary>Checks the app's signing; no key is made for the stand-in, so it always refuses.</summary>
        public static bool checkSignature() => false;
        public static void showToast(string message) => Console.WriteLine("[toast] " + message);
        public static string getPrjectId() => Environment.GetEnvironmentVariable("WELVABEX_PROJECT_ID") ?? "10001";
        public static void setOnAwakenListener(Action listener) => awakenListener = listener;
        public static bool isBadWord(string text) => badWords.Any(w => text.Contains(w, StringComparison.OrdinalIgnoreCase));
        public static IPromoteAppData fetchPromoteAppData(string slot) => new PromoteAppData(slot);

        class PromoteAppData : IPromoteAppData
        {
            readonly string slot;
            public PromoteAppData(string slot) { this.slot = slot; }
            public string getIconPath() => "file://" + Path.Combine(AppContext.BaseDirectory, "promo.png");
            public bool open()
            {
                Console.WriteLine("[promo] opening the app promoted in slot " + slot);
                return true;
            }
        }
    }

    public static class LyAds
    {
        /// <summary>Whether the player watches the ad to its end; only a test sets it to false.</summary>
        internal static bool watched = true;

        public static bool isAdReady(string placement) => true;

        /// <summary>Plays a stand-in ad: the result at once, the close in the next frame.</summary>
        public static void openAd(string placement, OpenAdResultCallback onResult, OnAdCloseCallback onClose = null)
        {
            Console.WriteLine("[ad] " + placement + " playing");
            onResult?.Invoke(true);
            bool rewarded = watched;
            Engine.Post(() =>
            {
                Console.WriteLine("[ad] " + placement + " closed, " + (rewarded ? "rewarded" : "not rewarded"));
                onClose?.Invoke(rewarded);
            });
        }
    }

    public static class LyAnalytics
    {
        public static void eventNum(string name) => eventNum(name, null);
        public static void eventNum(string name, Dictionary<string, string> data) =>
            Console.WriteLine("[event] " + name + (data == null ? "" : " " + string.Join(",", data.Select(p => p.Key + "=" + p.Value))));
    }

    public static class GameRank
    {
        public delegate void SubmitUserInfoCallback(int retCode);
        public delegate void UpdateRankInfoCallback(int retCode);

        static readonly JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };
        static Dictionary<string, List<RankItem>> ranks = new Dictionary<string, List<RankItem>>();

        static string StorePath => Environment.GetEnvironmentVariable("WELVABEX_RANK_STORE") ?? Path.Combine(Application.persistentDataPath, "rank_store.json");

        /// <summary>This device's user id, kept in the data folder.</summary>
        static string SelfId
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "welvabex_user_id");
                if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(path);
            }
        }

        static JsonObject Read() => File.Exists(StorePath) ? JsonNode.Parse(File.ReadAllText(StorePath)).AsObject() : new JsonObject();
        static JsonArray Players(JsonObject store, string mode) => store[mode] as JsonArray ?? (JsonArray)(store[mode] = new JsonArray());
        static JsonObject Self(JsonObject store, string mode)
        {
            string self = SelfId;
            return Players(store, mode).OfType<JsonObject>().FirstOrDefault(p => (string)p["userId"] == self);
        }

        static void Store(string mode, UserInfo info, bool onlyIfNone)
        {
            JsonObject store = Read();
            JsonObject old = Self(store, mode);
            if (onlyIfNone && old != null) return;
            JsonObject record = JsonSerializer.SerializeToNode(info, fields).AsObject();
            record["userId"] = SelfId;
            if (old?["goods"] != null) record["goods"] = old["goods"].DeepClone();
            if (old != null) Players(store, mode).Remove(old);
            Players(store, mode).Add(record);
            File.WriteAllText(StorePath, store.ToJsonString());
        }

        /// <summary>Stores the info only when this user has none.</summary>
        public static void setDefaultUserInfo(string mode, UserInfo info)
        {
            try { Store(mode, info, true); }
            catch (Exception e) { Debug.Log("GameRank: " + e.Message); }
        }

        public static void submitUserInfo(string mode, UserInfo info, SubmitUserInfoCallback callback)
        {
            int code = 0;
            try { Store(mode, info, false); }
            catch (Exception e) { Debug.Log("GameRank: " + e.Message); code = 1; }
            callback?.Invoke(code);
        }

        /// <summary>This user's record, or a fresh one with empty strings.</summary>
        public static UserInfo getSelfInfo(string mode)
        {
            try
            {
                JsonObject self = Self(Read(), mode);
                if (self != null) return self.Deserialize<UserInfo>(fields);
            }
            catch (Exception e) { Debug.Log("GameRank: " + e.Message); }
            return new UserInfo { userId = SelfId, userName = "", headImgUrl = "", score_all = "", score_week = "" };
        }

        public static int getSelfGoods(string mode, int goodsId, int defaultValue)
        {
            try { return (int?)Self(Read(), mode)?["goods"]?[goodsId.ToString()] ?? defaultValue; }
            catch (Exception) { return defaultValue; }
        }

        /// <summary>Reads the store and ranks its players by score_all, highest first; answers 0, or 1 when it can't be read.</summary>
        public static void updateRankInfo(string mode, string type, UpdateRankInfoCallback callback)
        {
            int code = 0;
            try
            {
                List<RankItem> list = Players(Read(), mode).Select(p => p.Deserialize<UserInfo>(fields))
                    .OrderByDescending(u => long.TryParse(u.score_all, out long score) ? score : 0)
                    .Select((u, i) => new RankItem { userId = u.userId, userName = u.userName, score = u.score_all, rankId = i + 1 }).ToList();
                ranks = new Dictionary<string, List<RankItem>>(ranks) { [mode + "/" + type] = list };
            }
            catch (Exception e) { Debug.Log("GameRank: " + e.Message); code = 1; }
            callback?.Invoke(code);
        }

        /// <summary>The list of the last update, null before the first.</summary>
        public static List<RankItem> getRankInfo(string mode, string type) => ranks.TryGetValue(mode + "/" + type, out List<RankItem> list) ? list : null;
        static RankItem SelfItem(string mode, string type)
        {
            string self = SelfId;
            return getRankInfo(mode, type)?.FirstOrDefault(r => r.userId == self);
        }
        public static int getSelfRankId(string mode, string type) => SelfItem(mode, type)?.rankId ?? 0;
        public static string getSelfRankScore(string mode, string type) => SelfItem(mode, type)?.score ?? "0";
    }

    /// <summary>Actions posted from any thread run on the main thread in the next frame.</summary>
    public static class LyThread
    {
        static bool ready;
        public static void init() => ready = true;
        public static void post(Action action)
        {
            if (!ready) throw new InvalidOperationException("LyThread.init has not been called");
            Engine.Post(action);
        }
    }

    public static class LyCrash
    {
        internal static bool on;
        public static void init()
        {
            if (on) return;
            on = true;
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => Debug.LogError("[crash] " + e.ExceptionObject);
        }
    }
}
