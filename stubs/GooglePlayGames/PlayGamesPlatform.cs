// Stands in for the Google Play Games plugin's PlayGamesPlatform: the social platform that signs a
// local player in (the answer comes on a later frame, as the service's does), keeps achievement
// progress in a file under Application.persistentDataPath, lists it in the log for the achievements
// screen and hands out the saved-game client.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private readonly ILocalUser user = new PlayGamesLocalUser();

        public static void Activate()
        {
            Social.Active = new PlayGamesPlatform();
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public ISavedGameClient SavedGame { get; } = new LocalSavedGameClient();

        // Keeps the highest progress reported for each id, one "id<TAB>progress" line each.
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(KeptPath));
            Dictionary<string, double> kept = Kept();

            double old;
            if (!kept.TryGetValue(achievementID, out old) || progress > old)
            {
                kept[achievementID] = progress;
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, double> each in kept)
                {
                    lines.Add(each.Key + "\t" + each.Value.ToString("R", CultureInfo.InvariantCulture));
                }
                File.WriteAllLines(KeptPath, lines);
            }

            callback(true);
        }

        // The achievements screen: each achievement kept on this machine with its progress, in the log.
        public void ShowAchievementsUI()
        {
            foreach (KeyValuePair<string, double> each in Kept())
            {
                Debug.Log("Achievement " + each.Key + ": " + each.Value.ToString(CultureInfo.InvariantCulture) + "%");
            }
        }

        private static string KeptPath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayGames", "Achievements.txt"); }
        }

        private static Dictionary<string, double> Kept()
        {
            Dictionary<string, double> kept = new Dictionary<string, double>();
            if (File.Exists(KeptPath))
            {
                foreach (string line in File.ReadAllLines(KeptPath))
                {
                    string[] parts = line.Split('\t');
                    kept[parts[0]] = double.Parse(parts[1], CultureInfo.InvariantCulture);
                }
            }
            return kept;
        }
    }

    internal class PlayGamesLocalUser : ILocalUser
    {
        public void Authenticate(Action<bool> callback)
        {
            SignInHost.Get().Request(callback);
        }

        public bool authenticated
        {
            get { return SignInHost.Get().SignedIn; }
        }
    }

    // Lives on a hidden object that survives scene loads and answers sign-in requests in Update,
    // on a frame after the one that asked.
    internal class SignInHost : MonoBehaviour
    {
        private static SignInHost host;

        public bool SignedIn;
        private readonly List<Action<bool>> pending = new List<Action<bool>>();
        private int requestFrame;

        public static SignInHost Get()
        {
            if (host == null)
            {
                host = new GameObject("PlayGamesSignIn").AddComponent<SignInHost>();
                DontDestroyOnLoad(host.gameObject);
            }
            return host;
        }

        public void Request(Action<bool> callback)
        {
            pending.Add(callback);
            requestFrame = Time.frameCount;
        }

        private void Update()
        {
            if (pending.Count == 0 || Time.frameCount <= requestFrame)
            {
                return;
            }

            SignedIn = true;
            Action<bool>[] due = pending.ToArray();
            pending.Clear();
            foreach (Action<bool> callback in due)
            {
                callback(true);
            }
        }
    }
}
