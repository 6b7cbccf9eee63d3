// Stand-in for the Google Play Games plugin's platform: no sign-in, and a saved-game client that keeps
// each save as files in GAME_DATA_DIR.
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
    public class PlayGamesPlatform : ISocialPlatform {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public ISavedGameClient SavedGame { get; } = new FileSavedGameClient();

        public static PlayGamesPlatform Activate() {
            Social.Active = Instance;
            return Instance;
        }
    }
}

namespace GooglePlayGames.BasicApi {
    public enum DataSource { ReadCacheOrNetwork }
}
