// Stand-in for Unity Ads (legacy UnityEngine.Advertisements): supported, but no ad is ever ready and a shown ad answers Failed.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool _readyForTest;
        private static ShowResult _resultForTest = ShowResult.Failed;

        public static bool isSupported => true;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool IsReady()
        {
            return _readyForTest;
        }

        public static void Show(ShowOptions showOptions)
        {
            showOptions?.resultCallback?.Invoke(_readyForTest ? _resultForTest : ShowResult.Failed);
        }

        /// <summary>
        /// Stand-in only, for tests alone: makes an ad ready (or not) and sets how a shown ad ends.
        /// Neither the game nor the start calls it.
        /// </summary>
        public static void SetReadyForTest(bool ready, ShowResult result)
        {
            _readyForTest = ready;
            _resultForTest = result;
        }
    }
}
