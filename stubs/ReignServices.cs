// Plain stand-in for the Reign plug-in's services (in-app purchases, message box, scores, sharing, screenshots); not the real plug-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Reign
{
    public enum InAppPurchaseTypes
    {
        Consumable,
        NonConsumable
    }

    public enum InAppPurchaseAPIs
    {
        Android_Google_Play
    }

    public class InAppPurchaseID
    {
        public string ID;

        public InAppPurchaseID(string id, decimal price, string currencySymbol, InAppPurchaseTypes type)
        {
            // Price, currency symbol and type are ignored here; only the ID is kept.
            ID = id;
        }
    }

    public class InAppPurchaseDesc
    {
        public bool Testing;
        public bool ClearNativeCache;
        public InAppPurchaseID[] Editor_InAppIDs;
        public InAppPurchaseAPIs Android_InAppPurchaseAPI;
        public InAppPurchaseID[] Android_GooglePlay_InAppIDs;
        public string Android_GooglePlay_Base64Key;
    }

    /// <summary>The desktop store: it knows the products given to Init.</summary>
    public class InAppPurchaseAPI
    {
        internal InAppPurchaseID[] IDs = new InAppPurchaseID[0];

        /// <summary>
        /// The callback is never invoked.
        /// </summary>
        public void AwardInterruptedPurchases(Action<string, bool> callback)
        {
            // No interrupted purchases are ever pending.
        }

        public int GetAppIndexForAppID(string inAppID)
        {
            for (int i = 0; i < IDs.Length; i++)
            {
                if (IDs[i].ID == inAppID)
                {
                    return i;
                }
            }

            return -1;
        }

        public void Buy(string inAppID, Action<string, string, bool> callback)
        {
            bool paid = InAppPurchaseManager.TestStorePays;
            Console.WriteLine("Store: buy " + inAppID + (paid ? " paid" : " not paid"));
            callback(inAppID, null, paid);
        }

        public void Restore(Action<string, bool> callback)
        {
            foreach (InAppPurchaseID id in IDs)
            {
                callback(id.ID, InAppPurchaseManager.TestStorePays);
            }
        }
    }

    public static class InAppPurchaseManager
    {
        /// <summary>Only a test's own call may set this; the store answers unpaid otherwise.</summary>
        public static bool TestStorePays;

        private static readonly InAppPurchaseAPI api = new InAppPurchaseAPI();

        public static InAppPurchaseAPI MainInAppAPI
        {
            get { return api; }
        }

        public static void Init(InAppPurchaseDesc desc, Action<bool> createdCallback)
        {
            // Only the editor IDs are used; the Android API, Google Play IDs, Base64 key, Testing
            // and ClearNativeCache are ignored, and createdCallback runs before Init returns.
            api.IDs = desc.Editor_InAppIDs ?? new InAppPurchaseID[0];
            createdCallback(true);
        }
    }

    public static class MessageBoxManager
    {
        /// <summary>
        /// Writes to the console instead of opening a dialog, and returns without waiting for the
        /// user.
        /// </summary>
        public static void Show(string title, string message)
        {
            Console.WriteLine("[Message box] " + title);
            Console.WriteLine(message);
        }
    }

    public enum LeaderboardSortOrders
    {
        Ascending,
        Descending
    }

    public enum LeaderbaordScoreFormats
    {
        Numeric
    }

    public enum ScoreAPIs
    {
        GooglePlay
    }

    public class LeaderboardDesc
    {
        public LeaderboardSortOrders SortOrder;
        public LeaderbaordScoreFormats ScoreFormat;
        public int ScoreFormat_DecimalPlaces;
        public string ID;
        public string Desc;
        public string Android_GooglePlay_ID;
        public string Android_GameCircle_ID;
    }

    public class AchievementDesc
    {
        public string ID;
        public string Name;
        public string Desc;
        public int PercentCompletedAtValue;
        public bool IsIncremental;
        public string Android_GooglePlay_ID;
    }

    public class ScoreDesc
    {
        public AchievementDesc[] AchievementDescs;
        public LeaderboardDesc[] LeaderboardDescs;
        public ScoreAPIs Android_ScoreAPI;
        public bool Android_GooglePlay_DisableUsernameRetrieval;
    }

    public class Achievement
    {
        public string ID;
    }

    /// <summary>A local, in-memory game-services account.</summary>
    public static class ScoreManager
    {
        private static ScoreDesc desc;
        private static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        private static readonly HashSet<string> earned = new HashSet<string>();

        public static bool IsAuthenticated { get; private set; }

        /// <summary>Tests call this to begin as a fresh install: forgets the descs, sign-in, best scores and earned achievements.</summary>
        public static void Reset()
        {
            desc = null;
            IsAuthenticated = false;
            bestScores.Clear();
            earned.Clear();
        }

        public static void Init(ScoreDesc scoreDesc, Action<bool, string> callback)
        {
            desc = scoreDesc;
            callback(true, null);
        }

        public static void Authenticate(Action<bool, string> callback)
        {
            // Sign-in succeeds with no prompt as soon as Init has run.
            if (desc == null)
            {
                callback(false, "ScoreManager is not initialised");
                return;
            }

            IsAuthenticated = true;
            callback(true, null);
        }

        public static void ReportScore(string leaderboardID, long score, Action<bool, string> callback)
        {
            LeaderboardDesc board = FindLeaderboard(leaderboardID);
            if (!IsAuthenticated || board == null)
            {
                callback(false, IsAuthenticated ? "Unknown leaderboard: " + leaderboardID : "Not signed in");
                return;
            }

            long best;
            if (!bestScores.TryGetValue(leaderboardID, out best)
                || (board.SortOrder == LeaderboardSortOrders.Descending ? score > best : score < best))
            {
                bestScores[leaderboardID] = score;
            }

            callback(true, null);
        }

        public static void ReportAchievement(string achievementID, float percentComplete, Action<bool, string> callback)
        {
            if (!IsAuthenticated || FindAchievement(achievementID) == null)
            {
                callback(false, IsAuthenticated ? "Unknown achievement: " + achievementID : "Not signed in");
                return;
            }

            // percentComplete is ignored: any report, even 0, marks the achievement fully earned.
            earned.Add(achievementID);
            callback(true, null);
        }

        public static void ShowNativeScoresPage(string leaderboardID, Action<bool, string> callback)
        {
            LeaderboardDesc board = FindLeaderboard(leaderboardID);
            if (!IsAuthenticated || board == null)
            {
                callback(false, IsAuthenticated ? "Unknown leaderboard: " + leaderboardID : "Not signed in");
                return;
            }

            long best;
            Console.WriteLine("Leaderboard " + board.Desc + ": " + (bestScores.TryGetValue(leaderboardID, out best) ? "best " + best : "no score yet"));
            callback(true, null);
        }

        public static void ShowNativeAchievementsPage(Action<bool, string> callback)
        {
            if (!IsAuthenticated)
            {
                callback(false, "Not signed in");
                return;
            }

            foreach (AchievementDesc a in desc.AchievementDescs ?? new AchievementDesc[0])
            {
                Console.WriteLine("Achievement " + a.Name + " - " + a.Desc + (earned.Contains(a.ID) ? " [earned]" : " [not earned]"));
            }

            callback(true, null);
        }

        private static LeaderboardDesc FindLeaderboard(string id)
        {
            if (desc == null || desc.LeaderboardDescs == null)
            {
                return null;
            }

            return Array.Find(desc.LeaderboardDescs, d => d.ID == id);
        }

        private static AchievementDesc FindAchievement(string id)
        {
            if (desc == null || desc.AchievementDescs == null)
            {
                return null;
            }

            return Array.Find(desc.AchievementDescs, d => d.ID == id);
        }
    }

    public enum SocialShareDataTypes
    {
        Image_PNG
    }

    public static class SocialManager
    {
        public static void Share(byte[] data, string dataFilename, string text, string title, string desc, SocialShareDataTypes type)
        {
            Console.WriteLine("[Share] " + title);
            Console.WriteLine(text);
            if (data == null)
            {
                // Nothing captured yet: share the text alone.
                Console.WriteLine("(no image)");
                return;
            }

            // Writes the image to a temp file instead of opening a share sheet; a null image is
            // allowed and the text is still printed.
            string path = Path.Combine(Path.GetTempPath(), dataFilename + ".png");
            File.WriteAllBytes(path, data);
            Console.WriteLine(path);
        }
    }
}

public static class ReignServices
{
    /// <summary>Calls back at once with a PNG of a blank white screen of Screen.width x Screen.height.</summary>
    public static void CaptureScreenShot(Action<byte[]> callback)
    {
        int width = Math.Max(1, UnityEngine.Screen.width);
        int height = Math.Max(1, UnityEngine.Screen.height);

        // Raw rows: filter byte 0, then white RGB pixels.
        byte[] raw = new byte[height * (1 + 3 * width)];
        for (int i = 0; i < raw.Length; i++)
        {
            raw[i] = i % (1 + 3 * width) == 0 ? (byte)0 : (byte)255;
        }

        MemoryStream zlib = new MemoryStream();
        using (ZLibStream z = new ZLibStream(zlib, CompressionLevel.Optimal, true))
        {
            z.Write(raw, 0, raw.Length);
        }

        byte[] ihdr = new byte[13];
        WriteBigEndian(ihdr, 0, (uint)width);
        WriteBigEndian(ihdr, 4, (uint)height);
        ihdr[8] = 8; // bit depth
        ihdr[9] = 2; // colour type RGB

        MemoryStream png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
        WriteChunk(png, "IHDR", ihdr);
        WriteChunk(png, "IDAT", zlib.ToArray());
        WriteChunk(png, "IEND", new byte[0]);
        callback(png.ToArray());
    }

    private static void WriteChunk(MemoryStream png, string type, byte[] data)
    {
        byte[] chunk = new byte[12 + data.Length];
        WriteBigEndian(chunk, 0, (uint)data.Length);
        for (int i = 0; i < 4; i++)
        {
            chunk[4 + i] = (byte)type[i];
        }

        Array.Copy(data, 0, chunk, 8, data.Length);
        WriteBigEndian(chunk, 8 + data.Length, Crc32(chunk, 4, 4 + data.Length));
        png.Write(chunk, 0, chunk.Length);
    }

    private static void WriteBigEndian(byte[] buffer, int offset, uint value)
    {
        buffer[offset] = (byte)(value >> 24);
        buffer[offset + 1] = (byte)(value >> 16);
        buffer[offset + 2] = (byte)(value >> 8);
        buffer[offset + 3] = (byte)value;
    }

    private static uint[] crcTable;

    private static uint Crc32(byte[] buffer, int offset, int count)
    {
        if (crcTable == null)
        {
            crcTable = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }

                crcTable[n] = c;
            }
        }

        uint crc = 0xFFFFFFFF;
        for (int i = offset; i < offset + count; i++)
        {
            crc = crcTable[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
        }

        return crc ^ 0xFFFFFFFF;
    }
}
