namespace Assets.Scripts.Controllers.World.Wheather
{
    /// <summary>
    /// Rain: the rain object is shown while the event has strength and hidden when it stops.
    /// </summary>
    public class NormalRainWeatherEvent : BaseWeatherEvent
    {
        protected override void UpdateStateData(float power)
        {
            if (RainObject != null)
                RainObject.SetActive(power > 0f);
        }

        protected override void StopEvent()
        {
            base.StopEvent();
            if (RainObject != null)
                RainObject.SetActive(false);
        }
    }
}
