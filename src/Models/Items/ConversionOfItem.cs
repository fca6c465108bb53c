using System.Collections.Generic;

namespace Assets.Scripts.Models.Items
{
    /// <summary>
    /// What a converter ("campfire", "furnace" or "well") makes of an item.
    /// </summary>
    public class ConversionOfItem
    {
        public string ConverterType;

        public Dictionary<string, int> ConvertResult;
    }
}
