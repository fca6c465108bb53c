using Assets.Scripts.Models.SaveModels;

namespace Assets.Scripts.Models.Interactive.Interfaces
{
    /// <summary>
    /// A converter whose progress can be saved and restored.
    /// </summary>
    public interface IProcessingItemThing
    {
        ItemProcessingSaveModel GetSaveModel();

        void SetProcessingData(ItemProcessingSaveModel saveModel);
    }
}
