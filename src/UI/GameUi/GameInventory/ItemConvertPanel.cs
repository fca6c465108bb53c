using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    /// <summary>
    /// Base of the converter panels (campfire, furnace, well) that PlayerPanel opens as its child
    /// panel: the converter, its fuel, input and output inventories, and start and stop.
    /// </summary>
    public class ItemConvertPanel : UiBasePanelView
    {
        protected IStartable ConverterObject;

        public virtual void SetConverterObject(IStartable converterObject)
        {
            ConverterObject = converterObject;
        }

        public virtual void SetInventories(Inventory fuelInventory, Inventory inputInventory, Inventory outputInventory)
        {
        }

        public virtual void Refresh()
        {
        }

        public virtual void StartConvert(GameObject go)
        {
            ConverterObject.StartAction();
            Refresh();
        }

        public virtual void StopConvert(GameObject go)
        {
            ConverterObject.StopAction();
            Refresh();
        }
    }
}
