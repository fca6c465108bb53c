/*
 * Contract for an analytics backend: prepare it, start sessions, and log screens and events.
 */
namespace Assets.Scripts.Controllers.Aanlytics
{
    public interface IAnalyticsAdapter
    {
        bool PrepareAnalyticsSystem();

        void StartSession();

        void LogScreen(string screen);

        void LogEvent(string eventCategory, string eventAction, string eventLabel, long value = 1L);
    }
}
