// Stand-in for GooglePlayGames.PlayGamesPlatform (Google Play Games plug-in): never signed in, every call answers failure.
using System;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public ILocalUser localUser { get; } = new LocalUser();

        public ISavedGameClient SavedGame { get; } = new NotSignedInSavedGameClient();

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        /// <summary>
        /// Empty here, whereas the plug-in opens its achievements screen.
        /// </summary>
        public void ShowAchievementsUI()
        {
        }
    }
}
