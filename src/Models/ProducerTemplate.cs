/*
 * Reads a producer definition from JSON: a map from name to Range under resources, a product_size
 * range with 0 and 1 passed to GetRange, and destroy_when_empty with false passed to GetBoolField.
 */
using System.Collections.Generic;
using Assets.Scripts.Models.Base;
using Assets.Scripts.Tools.WorkWithFiles;


namespace Assets.Scripts.Models
{
    public class ProducerTemplate
    {
        public ProducerTemplate(JSONObject json)
        {
            Resources = MyJsonHelper.GetDictStringRange(json["resources"]);
            ProductSize = MyJsonHelper.GetRange(json["product_size"], 0, 1);
            SelfDestroyWhenEmpty = MyJsonHelper.GetBoolField(json, "destroy_when_empty", false);
        }

        public Dictionary<string, Range> Resources { get; private set; }

        public Range ProductSize { get; private set; }

        public bool SelfDestroyWhenEmpty { get; set; }

        /// <summary>
        /// The constructor does not set this, so it stays null until assigned.
        /// </summary>
        public string DefaultPrefab { get; set; }
    }
}
