/*
 * Converts access rules between a JSON object and a list of AccesPolicy entries. In the JSON, each
 * key is a policy id that maps to read and write booleans. One constructor builds the list from
 * parsed JSON. Serialize writes the list back out in the same shape.
 */
using System.Collections.Generic;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Network.Models.ACL
{
    public class ACL
    {
        /// <summary>
        /// Builds one policy per dictionary entry, in the dictionary's enumeration order.
        /// </summary>
        public ACL(Dictionary<string, JSONObject> dict)
        {
            this.Policies = new List<AccesPolicy>();

            foreach(var acl in dict)
            {
                this.Policies.Add(new AccesPolicy(acl));
            }
        }

        /// <summary>
        /// Stores the given list itself, so the caller's later changes to it show through Policies.
        /// </summary>
        public ACL(List<AccesPolicy> policies)
        {
            this.Policies = policies;
        }

        public List<AccesPolicy> Policies { get; private set; }

        /// <summary>
        /// A null or empty list produces an empty JSONObject. Otherwise the output has one field
        /// per policy, keyed by Id.
        /// </summary>
        public JSONObject Serialize()
        {
            if (this.Policies != null && this.Policies.Count > 0)
            {
                var rootJson = new JSONObject();

                foreach (var accessPolicy in this.Policies)
                    rootJson.AddField(accessPolicy.Id, new JSONObject(new Dictionary<string, JSONObject>
                    {
                        {"read", new JSONObject(accessPolicy.Read)},
                        {"write", new JSONObject(accessPolicy.Write)}
                    }));

                return rootJson;
            }

            return new JSONObject();
        }
    }

    public class AccesPolicy
    {
        public AccesPolicy(KeyValuePair<string, JSONObject> rootKv)
        {
            this.Id = rootKv.Key;
            // Passes false as the fallback used when the read or write field is absent.
            this.Read = MyJsonHelper.GetBoolField(rootKv.Value, "read", false);
            this.Write = MyJsonHelper.GetBoolField(rootKv.Value, "write", false);
        }

        public AccesPolicy(string id, bool read, bool write)
        {
            this.Id = id;
            this.Read = read;
            this.Write = write;
        }

        public string Id { get; private set; }

        public bool Read { get; private set; }

        public bool Write { get; private set; }
    }
}
