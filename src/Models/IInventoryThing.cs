using System.Collections.Generic;
using Assets.Scripts.Controllers.InventoryData;

namespace Assets.Scripts.Models
{
    /// <summary>
    /// An object owning inventories that are saved and restored with it.
    /// </summary>
    public interface IInventoryThing
    {
        List<Inventory> GetInventoryList();

        void SetInventoryList(List<Inventory> inventoryList);
    }
}
