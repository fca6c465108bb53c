namespace Assets.Scripts.Controllers.World.Wheather
{
    /// <summary>
    /// Phase of a weather event: not begun, running, over.
    /// </summary>
    public enum WeatherStatus
    {
        None,
        Starting,
        Stopped
    }
}
