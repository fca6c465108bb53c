namespace Assets.Scripts.Controllers.World.Technics
{
    /// <summary>
    /// A car part with its own condition.
    /// </summary>
    public enum CarPartType
    {
        Body,
        Oil,
        Belts,
        SparkPlugs,
        Gasoline,
        FrontLeftWheel,
        FrontRightWheel,
        RearLeftWheel,
        RearRightWheel
    }
}
