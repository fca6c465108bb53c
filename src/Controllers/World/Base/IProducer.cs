using System.Collections.Generic;
using Assets.Scripts.Models.Items;

namespace Assets.Scripts.Controllers.World.Base
{
    /// <summary>
    /// A resource source that hands out its products as item holders.
    /// </summary>
    public interface IProducer
    {
        List<KeyValuePair<ItemBase, int>> Products { get; set; }

        int ProductSize { get; set; }

        ItemHolder Produce(KeyValuePair<ItemBase, int> item, int idx, int count);
    }
}
