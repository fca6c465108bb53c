namespace Assets.Scripts.Models.Interactive.Interfaces
{
    /// <summary>
    /// A converter (camp fire, furnace, well) that its panel starts, stops, speeds up and reads.
    /// </summary>
    public interface IStartable
    {
        void StartAction();

        void StopAction();

        void SkipIteration();

        ItemProcessStatus GetWorkStatus();
    }
}
