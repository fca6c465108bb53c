/*
 * Holds a converter's live processing state (loaded fuel, item being cooked, both timers, skip
 * prices and the running flag) and converts it to and from a save model. Items are stored by their
 * first name and looked up again in the item pool on restore.
 */
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.SaveModels;

namespace Assets.Scripts.Models.Interactive
{
    public class ItemProcessStatus
    {
        public ItemBase ItemFuel;
        public ItemBase ItemProcessing;

        public int FullSkipPrice;
        /// <summary>
        /// Current skip cost; the campfire derives it each frame from FullSkipPrice and the
        /// remaining cook time.
        /// </summary>
        public int SkipPrice;

        public float FullFuelBurnTime;
        public float CurrentFuelBurnTime;

        public float FullResourceConversionTime;
        public float CurrentResourceConversionTime;

        public bool OnProgress;

        /// <summary>
        /// A null item is saved as a null name. Both skip prices are left out of the save model.
        /// </summary>
        public ItemProcessingSaveModel GetSaveModel()
        {
            ItemProcessingSaveModel itemProcessingSaveModel = new ItemProcessingSaveModel();
            itemProcessingSaveModel.ItemFuel = ItemFuel != null ? ItemFuel.Names[0] : null;
            itemProcessingSaveModel.ItemProcessing = ItemProcessing != null ? ItemProcessing.Names[0] : null;
            itemProcessingSaveModel.CurrentFuelBurnTime = CurrentFuelBurnTime;
            itemProcessingSaveModel.FullFuelBurnTime = FullFuelBurnTime;
            itemProcessingSaveModel.CurrentResourceConversionTime = CurrentResourceConversionTime;
            itemProcessingSaveModel.FullResourceConversionTime = FullResourceConversionTime;
            itemProcessingSaveModel.OnProgress = OnProgress;
            return itemProcessingSaveModel;
        }

        /// <summary>
        /// A null or empty name leaves the matching item as it was instead of clearing it.
        /// </summary>
        public void RestoreFromModel(ItemProcessingSaveModel saveModel)
        {
            if (!string.IsNullOrEmpty(saveModel.ItemProcessing))
                ItemProcessing = FactoryManager.ItemBasePool.GetItem(saveModel.ItemProcessing);
            if (!string.IsNullOrEmpty(saveModel.ItemFuel))
                ItemFuel = FactoryManager.ItemBasePool.GetItem(saveModel.ItemFuel);
            CurrentFuelBurnTime = saveModel.CurrentFuelBurnTime;
            FullFuelBurnTime = saveModel.FullFuelBurnTime;
            CurrentResourceConversionTime = saveModel.CurrentResourceConversionTime;
            FullResourceConversionTime = saveModel.FullResourceConversionTime;
            OnProgress = saveModel.OnProgress;
        }
    }
}
