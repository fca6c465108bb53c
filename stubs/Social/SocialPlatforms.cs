// Stand-in for UnityEngine.SocialPlatforms (engine): ISocialPlatform, ILocalUser and the default platform, never signed in.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string userName { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }

    public class LocalUser : ILocalUser
    {
        public string userName => "";
        public bool authenticated => false;

        public void Authenticate(Action<bool> callback)
        {
            // Always answers false and never signs in, while Unity's default platform signs in a
            // local user.
            callback?.Invoke(false);
        }
    }

    public class Local : ISocialPlatform
    {
        public ILocalUser localUser { get; } = new LocalUser();

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback?.Invoke(false);
        }
    }
}
