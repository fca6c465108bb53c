/*
 * Plain data holder mapping string keys to lists of strings.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Models.ShopModels
{
    public class ShopDataModel
    {
        public Dictionary<string, List<string>> Items;
    }
}
