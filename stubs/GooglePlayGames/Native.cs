// Stand-in for the Google Play Games plug-in parts under the game's copy of IosPlatformConfiguration: PInvoke.PlatformConfiguration, OurUtils.Misc, Cwrapper.IosPlatformConfiguration (no native library: plain managed methods).
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GooglePlayGames.Native.PInvoke
{
    public abstract class PlatformConfiguration
    {
        private readonly HandleRef _selfPointer;

        protected PlatformConfiguration(IntPtr selfPointer)
        {
            _selfPointer = new HandleRef(this, selfPointer);
        }

        protected HandleRef SelfPtr()
        {
            return _selfPointer;
        }

        protected abstract void CallDispose(HandleRef selfPointer);
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class Misc
    {
        public static T CheckNotNull<T>(T value)
        {
            if (value == null)
                throw new ArgumentNullException();
            return value;
        }
    }
}

namespace GooglePlayGames.Native.Cwrapper
{
    public static class IosPlatformConfiguration
    {
        private static long _lastPointer;

        public static IntPtr IosPlatformConfiguration_Construct()
        {
            // Hands out 1, 2, 3 and so on as handles, unlike the plug-in, whose call builds a
            // native configuration.
            return new IntPtr(Interlocked.Increment(ref _lastPointer));
        }

        /// <summary>
        /// The client ID is ignored here.
        /// </summary>
        public static void IosPlatformConfiguration_SetClientID(HandleRef self, string clientId)
        {
        }

        public static void IosPlatformConfiguration_Dispose(HandleRef self)
        {
        }
    }
}
