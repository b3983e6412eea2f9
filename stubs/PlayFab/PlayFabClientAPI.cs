// Stand-in for the PlayFab client SDK: the client calls the game makes, served from a folder of JSON files on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        // A player's saved state: one file "<store>/players/<PlayFabId>.json".
        private class Player
        {
            public string PlayFabId;
            public string DeviceId;
            public string DisplayName;
            public Dictionary<string, string> Data = new Dictionary<string, string>();
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
        }

        private class Refused : Exception
        {
            public Refused(string aMessage) : base(aMessage) { }
        }

        // The signed-in player; null until a login succeeds.
        private static string _playFabId;

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest aRequest, Action<LoginResult> aResultCallback, Action<PlayFabError> aErrorCallback)
        {
            // Neither aRequest.TitleId nor PlayFabSettings.TitleId is read here, where the SDK
            // will not log in without a title id.
            Answer(aResultCallback, aErrorCallback, false, () =>
            {
                Player player = AllPlayers().FirstOrDefault(p => p.DeviceId == aRequest.AndroidDeviceId);
                bool isNew = player == null;
                if (isNew)
                {
                    if (!aRequest.CreateAccount)
                    {
                        throw new Refused("No account for this device, and CreateAccount was not set.");
                    }
                    player = new Player { PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant(), DeviceId = aRequest.AndroidDeviceId };
                    Save(player);
                }
                _playFabId = player.PlayFabId;
                return new LoginResult { PlayFabId = player.PlayFabId, NewlyCreated = isNew };
            });
        }

        // The title data is "<store>/TitleData.json" when there is one, else the one shipped next to this assembly.
        // Its values are strings; a value written as a JSON object is handed out as its JSON text.
        public static void GetTitleData(GetTitleDataRequest aRequest, Action<GetTitleDataResult> aResultCallback, Action<PlayFabError> aErrorCallback)
        {
            Answer(aResultCallback, aErrorCallback, true, () =>
            {
                string path = Path.Combine(StoreFolder(), "TitleData.json");
                if (!File.Exists(path))
                {
                    path = Path.Combine(AppContext.BaseDirectory, "PlayFab", "TitleData.json");
                }
                JObject json = JObject.Parse(File.ReadAllText(path));
                return new GetTitleDataResult
                {
                    Data = json.Properties().ToDictionary(p => p.Name, p => p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None))
                };
            });
        }

        public static void GetUserData(GetUserDataRequest aRequest, Action<GetUserDataResult> aResultCallback, Action<PlayFabError> aErrorCallback)
        {
            Answer(aResultCallback, aErrorCallback, true, () =>
            {
                Player player = Load(aRequest.PlayFabId ?? _playFabId);
                return new GetUserDataResult
                {
                    Data = player.Data.Where(d => aRequest.Keys == null || aRequest.Keys.Contains(d.Key)).ToDictionary(d => d.Key, d => new UserDataRecord { Value = d.Value })
                };
            });
        }

        public static void UpdateUserData(UpdateUserDataRequest aRequest, Action<UpdateUserDataResult> aResultCallback, Action<PlayFabError> aErrorCallback)
        {
            Answer(aResultCallback, aErrorCallback, true, () =>
            {
                Player player = Load(_playFabId);
                foreach (KeyValuePair<string, string> data in aRequest.Data)
                {
                    player.Data[data.Key] = data.Value;
                }
                Save(player);
                return new UpdateUserDataResult();
            });
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest aRequest, Action<UpdateUserTitleDisplayNameResult> aResultCallback, Action<PlayFabError> aErrorCallback)
        {
            Answer(aResultCallback, aErrorCallback, true, () =>
            {
                if (aRequest.DisplayName == null || aRequest.DisplayName.Length < 3 || aRequest.DisplayName.Length > 25)
                {
                    throw new Refused("The display name must be 3 to 25 characters long.");
                }
                // No other player's display name is checked here, unlike PlayFab, which refuses a
                // name already taken in the title.
                Player player = Load(_playFabId);
                player.DisplayName = aRequest.DisplayName;
                Save(player);
                return new UpdateUserTitleDisplayNameResult();
            });
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest aRequest, Action<UpdatePlayerStatisticsResult> aResultCallback, Action<PlayFabError> aErrorCallback)
        {
            Answer(aResultCallback, aErrorCallback, true, () =>
            {
                Player player = Load(_playFabId);
                foreach (StatisticUpdate statistic in aRequest.Statistics)
                {
                    // Each value simply overwrites the stored one and Version is not read, so a
                    // lower value always replaces a higher one here; PlayFab does that only when
                    // the statistic's aggregation is Last.
                    player.Statistics[statistic.StatisticName] = statistic.Value;
                }
                Save(player);
                return new UpdatePlayerStatisticsResult();
            });
        }

        public static void GetLeaderboard(GetLeaderboardRequest aRequest, Action<GetLeaderboardResult> aResultCallback, Action<PlayFabError> aErrorCallback)
        {
            // MaxResultsCount is not capped here, where PlayFab returns at most 100 rows.
            Answer(aResultCallback, aErrorCallback, true, () => new GetLeaderboardResult
            {
                Leaderboard = Ranking(aRequest.StatisticName).Skip(aRequest.StartPosition).Take(aRequest.MaxResultsCount).ToList()
            });
        }

        // Up to MaxResultsCount rows with the player in the middle (moved to fit at the top or bottom of the ranking).
        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest aRequest, Action<GetLeaderboardAroundPlayerResult> aResultCallback, Action<PlayFabError> aErrorCallback)
        {
            Answer(aResultCallback, aErrorCallback, true, () =>
            {
                string id = aRequest.PlayFabId ?? _playFabId;
                List<PlayerLeaderboardEntry> ranking = Ranking(aRequest.StatisticName);
                int index = ranking.FindIndex(e => e.PlayFabId == id);
                int start = Math.Max(0, Math.Min(index - aRequest.MaxResultsCount / 2, ranking.Count - aRequest.MaxResultsCount));
                return new GetLeaderboardAroundPlayerResult { Leaderboard = ranking.Skip(start).Take(aRequest.MaxResultsCount).ToList() };
            });
        }

        // Does the call's work now and answers on the main thread in a later frame, as the real SDK does.
        private static void Answer<T>(Action<T> aResultCallback, Action<PlayFabError> aErrorCallback, bool aNeedsLogin, Func<T> aWork)
        {
            T result = default(T);
            PlayFabError error = null;
            // Only Refused and IOException become an error callback; any other exception, such as
            // from a player file that is not valid JSON, is thrown to the caller at once and
            // neither callback runs, where the SDK reports failures through the error callback.
            try
            {
                if (aNeedsLogin && _playFabId == null)
                {
                    throw new Refused("You must be logged in to call this method.");
                }
                result = aWork();
            }
            catch (Exception e) when (e is Refused || e is IOException)
            {
                // A store that can't be reached answers as a server that can't be reached: with an error.
                error = new PlayFabError { ErrorMessage = e.Message };
            }
            Engine.RunOnMainThread(() =>
            {
                if (error != null)
                {
                    aErrorCallback?.Invoke(error);
                }
                else
                {
                    aResultCallback?.Invoke(result);
                }
            });
        }

        // Everyone with a value in that statistic, highest first.
        private static List<PlayerLeaderboardEntry> Ranking(string aStatisticName)
        {
            return AllPlayers().Where(p => p.Statistics.ContainsKey(aStatisticName))
                .OrderByDescending(p => p.Statistics[aStatisticName]).ThenBy(p => p.PlayFabId)
                .Select((p, i) => new PlayerLeaderboardEntry { DisplayName = p.DisplayName, Position = i, StatValue = p.Statistics[aStatisticName], PlayFabId = p.PlayFabId })
                .ToList();
        }

        // PLAYFAB_STORE, else "playfab-standin" in the user's config folder.
        private static string StoreFolder()
        {
            string folder = Environment.GetEnvironmentVariable("PLAYFAB_STORE");
            return string.IsNullOrEmpty(folder) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "playfab-standin") : folder;
        }

        private static string PlayersFolder()
        {
            return Path.Combine(StoreFolder(), "players");
        }

        private static IEnumerable<Player> AllPlayers()
        {
            if (!Directory.Exists(PlayersFolder()))
            {
                return Enumerable.Empty<Player>();
            }
            return Directory.GetFiles(PlayersFolder(), "*.json").Select(f => JsonConvert.DeserializeObject<Player>(File.ReadAllText(f))).ToList();
        }

        private static Player Load(string aPlayFabId)
        {
            string path = Path.Combine(PlayersFolder(), aPlayFabId + ".json");
            if (!File.Exists(path))
            {
                throw new Refused("Unknown player " + aPlayFabId + ".");
            }
            return JsonConvert.DeserializeObject<Player>(File.ReadAllText(path));
        }

        private static void Save(Player aPlayer)
        {
            Directory.CreateDirectory(PlayersFolder());
            File.WriteAllText(Path.Combine(PlayersFolder(), aPlayer.PlayFabId + ".json"), JsonConvert.SerializeObject(aPlayer, Formatting.Indented));
        }
    }
}
