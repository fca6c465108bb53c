namespace Assets.Scripts.Models
{
    /// <summary>
    /// Kind of resource producer; key of its template.
    /// </summary>
    public enum ResourceProducerType
    {
        Tree,
        WoodLogs,
        Stone,
        SandStone,
        MetalOreStone,
        SulfurOreStone,
        ClayStone
    }
}
