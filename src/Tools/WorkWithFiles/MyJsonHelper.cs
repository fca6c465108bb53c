/*
 * Reads typed values, lists and dictionaries out of JSONObject trees and writes them back, so
 * model classes can load and save without walking the tree themselves. Each getter falls back to a
 * default or an empty collection when a field is absent, and the writers build nested objects or
 * arrays under a field name. Some members are extension methods and can be called on the object
 * itself; the rest are plain static calls.
 */
using System.Collections.Generic;
using Assets.Scripts.Models.Base;
using UnityEngine;

namespace Assets.Scripts.Tools.WorkWithFiles
{
    public static class MyJsonHelper
    {
        #region Parsing JSON to Models

        /// <summary>
        /// Numbers are stored as float and cast, which truncates toward zero: 3.9 gives 3 and -2.7
        /// gives -2.
        /// </summary>
        public static int GetIntField(this JSONObject jsonObj, string field, int defaultValue=0)
        {
            return jsonObj.HasField(field) ? (int)jsonObj[field].n : defaultValue;
        }

        public static float GetFloatField(this JSONObject jsonObj, string field, float defaultValue=0.0f)
        {
            return jsonObj.HasField(field) ? jsonObj[field].n : defaultValue;
        }

        public static bool GetBoolField(this JSONObject jsonObj, string field, bool defaultValue = false)
        {
            return jsonObj.HasField(field) ? jsonObj[field].b : defaultValue;
        }

        /// <summary>
        /// The default applies only when the key is absent; a key holding JSON null is still read
        /// through str rather than defaulting.
        /// </summary>
        public static string GetStringField(this JSONObject jsonObj, string field, string defaultValue="")
        {
            return jsonObj.HasField(field) ? jsonObj[field].str : defaultValue;
        }

        /// <summary>
        /// Absent and JSON-null fields both give an empty list, so callers never get null; elements
        /// are read through n in array order.
        /// </summary>
        public static List<float> GetListFloatField(JSONObject jsonObj, string field)
        {
            List<float> result = new List<float>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                foreach (var objFloat in jsonObj[field].list)
                    result.Add(objFloat.n);
                return result;
            }

            return result;
        }

        /// <summary>
        /// Needs at least three numbers: an absent or shorter list makes the indexer throw
        /// ArgumentOutOfRangeException, and extras are ignored, so [1,2,3,4] gives (1,2,3). This is
        /// the order AddVector3 writes.
        /// </summary>
        public static Vector3 GetVector3Field(JSONObject jsonObj, string field)
        {
            var list = GetListFloatField(jsonObj, field);
            return new Vector3(list[0], list[1], list[2]);
        }

        /// <summary>
        /// Same guard as the float list; each element truncates, so [1.5, 2] gives [1, 2].
        /// </summary>
        public static List<int> GetListIntField(JSONObject jsonObj, string field)
        {
            List<int> result = new List<int>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                foreach (var objInt in jsonObj[field].list)
                    result.Add((int)objInt.n);
                return result;
            }

            return result;
        }

        /// <summary>
        /// Elements are read through b; absent or JSON-null fields give an empty list.
        /// </summary>
        public static List<bool> GetListBoolField(JSONObject jsonObj, string field)
        {
            List<bool> result = new List<bool>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                foreach (var objBool in jsonObj[field].list)
                    result.Add(objBool.b);
                return result;
            }

            return result;
        }

        /// <summary>
        /// Extension form, so callers can write obj.GetListStringField(name); elements are read
        /// through str.
        /// </summary>
        public static List<string> GetListStringField(this JSONObject jsonObj, string field) 
        {
            List<string> result = new List<string>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                foreach (var objString in jsonObj[field].list)
                    result.Add(objString.str);
                return result;
            }

            return result;
        }

        /// <summary>
        /// Pairs keys[i] with list[i], which assumes the two lists line up; assigning through the
        /// indexer means a repeated key keeps the last value instead of throwing.
        /// </summary>
        public static Dictionary<string, float> GetDictStringFloat(JSONObject jsonObj, string field)
        {
            Dictionary<string, float> result = new Dictionary<string, float>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                var data = jsonObj[field];
                for (int i = 0; i < data.list.Count; i++)
                {
                    // This reads f, where the int version reads n and casts.
                    result[data.keys[i]] = data.list[i].f;
                }
                return result;
            }

            return result;
        }

        /// <summary>
        /// Values truncate like GetIntField: {"a": 2.8} gives a = 2.
        /// </summary>
        public static Dictionary<string, int> GetDictStringInt(this JSONObject jsonObj, string field)
        {
            Dictionary<string, int> result = new Dictionary<string, int>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                var data = jsonObj[field];
                for (int i = 0; i < data.list.Count; i++)
                {
                    result[data.keys[i]] = (int) data.list[i].n;
                }
                return result;
            }

            return result;
        }

        /// <summary>
        /// Values are read through b; a repeated key keeps the last value, as in the other Get
        /// dictionaries.
        /// </summary>
        public static Dictionary<string, bool> GetDictStringBool(JSONObject jsonObj, string field)
        {
            Dictionary<string, bool> result = new Dictionary<string, bool>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                var data = jsonObj[field];
                for (int i = 0; i < data.list.Count; i++)
                {
                    result[data.keys[i]] = data.list[i].b;
                }
                return result;
            }

            return result;
        }

        public static Dictionary<string, JSONObject> GetDictStringObject(JSONObject jsonObj, string field)
        {
            Dictionary<string, JSONObject> result = new Dictionary<string, JSONObject>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                var data = jsonObj[field];
                for (int i = 0; i < data.list.Count; i++)
                {
                    result[data.keys[i]] = data.list[i];
                }
                return result;
            }

            return result;
        }

        /// <summary>
        /// Values are read through str; absent or JSON-null fields give an empty dictionary.
        /// </summary>
        public static Dictionary<string, string> GetDictStringString(JSONObject jsonObj, string field)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                var data = jsonObj[field];
                for (int i = 0; i < data.list.Count; i++)
                {
                    result[data.keys[i]] = data.list[i].str;
                }
                return result;
            }

            return result;
        }

        /// <summary>
        /// Works on the object itself with no presence or null check, so the caller must pass an
        /// object whose keys and list line up; the Get versions above do the field lookup and guard
        /// first.
        /// </summary>
        public static Dictionary<string, float> ConvertToDictStringFloat(JSONObject jsonObj)
        {
            Dictionary<string, float> result = new Dictionary<string, float>();
            for (int i = 0; i < jsonObj.list.Count; i++)
            {
                result[jsonObj.keys[i]] = jsonObj.list[i].f;
            }

            return result;
        }

        /// <summary>
        /// Same pairing as ConvertToDictStringFloat, with values truncated to int.
        /// </summary>
        public static Dictionary<string, int> ConvertToDictStringInt(JSONObject jsonObj)
        {
            Dictionary<string, int> result = new Dictionary<string, int>();
            for (int i = 0; i < jsonObj.list.Count; i++)
            {
                result[jsonObj.keys[i]] = (int) jsonObj.list[i].n;
            }

            return result;
        }

        public static Dictionary<string, bool> ConvertToDictStringBool(JSONObject jsonObj)
        {
            Dictionary<string, bool> result = new Dictionary<string, bool>();
            for (int i = 0; i < jsonObj.list.Count; i++)
            {
                result[jsonObj.keys[i]] = jsonObj.list[i].b;
            }

            return result;
        }

        /// <summary>
        /// Values are the child JSONObject entries as found in list.
        /// </summary>
        public static Dictionary<string, JSONObject> ConvertToDictStringObject(JSONObject jsonObj)
        {
            Dictionary<string, JSONObject> result = new Dictionary<string, JSONObject>();
            for (int i = 0; i < jsonObj.list.Count; i++)
            {
                result[jsonObj.keys[i]] = jsonObj.list[i];
            }

            return result;
        }

        public static Dictionary<string, string> ConvertToDictStringString(JSONObject jsonObj)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            for (int i = 0; i < jsonObj.list.Count; i++)
            {
                result[jsonObj.keys[i]] = jsonObj.list[i].str;
            }

            return result;
        }

        /// <summary>
        /// Each key's value is expected to be an object with optional min and max, read by GetRange
        /// with its defaults of 0 and 1.
        /// </summary>
        public static Dictionary<string, Range> GetDictStringRange(JSONObject jsonObj)
        {
            Dictionary<string, Range> res=new Dictionary<string, Range>();
            foreach (var key in jsonObj.keys)
            {
                res[key] = GetRange(jsonObj[key]);
            }
            return res;
        }

        /// <summary>
        /// Each bound falls back separately: {"max": 5} gives Min 0, Max 5, and an empty object
        /// gives Min 0, Max 1. Bounds truncate to int.
        /// </summary>
        public static Range GetRange(JSONObject jsonObj, int minDefault=0, int maxDefault=1)
        {
            Range range=new Range();
            range.Min = jsonObj.HasField("min") ? (int) jsonObj["min"].n : minDefault;
            range.Max = jsonObj.HasField("max") ? (int) jsonObj["max"].n : maxDefault;
            return range;
        }

        #endregion

        #region Models to JSON

        /// <summary>
        /// Builds a separate object from the pairs and then attaches it under fieldName, so the
        /// dictionary lands nested one level down.
        /// </summary>
        public static void AddDictionaryStringString(JSONObject jsonObj, Dictionary<string,string> dict, string fieldName)
        {
            var tempObj = new JSONObject();
            foreach (var pair in dict)
            {
                tempObj.AddField(pair.Key, pair.Value);
            }

            jsonObj.AddField(fieldName, tempObj);
        }

        /// <summary>
        /// Without a field name the object is attached with Add instead, as an unnamed element of
        /// jsonObj.
        /// </summary>
        public static void AddDictionaryStringString(JSONObject jsonObj, Dictionary<string,string> dict)
        {
            var tempObj = new JSONObject();
            foreach (var pair in dict)
            {
                tempObj.AddField(pair.Key, pair.Value);
            }
            jsonObj.Add(tempObj);
        }

        /// <summary>
        /// Same nesting as the string version; GetDictStringInt reads it back.
        /// </summary>
        public static void AddDictionaryStringInt(JSONObject jsonObj, Dictionary<string, int> dict, string fieldName)
        {
            var tempObj = new JSONObject();
            foreach (var pair in dict)
            {
                tempObj.AddField(pair.Key, pair.Value);
            }
            jsonObj.AddField(fieldName, tempObj);
        }

        /// <summary>
        /// GetDictStringFloat reads this layout back, through f.
        /// </summary>
        public static void AddDictionaryStringFloat(JSONObject jsonObj, Dictionary<string, float> dict, string fieldName)
        {
            var tempObj = new JSONObject();
            foreach (var pair in dict)
            {
                tempObj.AddField(pair.Key, pair.Value);
            }
            jsonObj.AddField(fieldName, tempObj);
        }

        /// <summary>
        /// Same nesting as the string version; GetDictStringBool reads it back.
        /// </summary>
        public static void AddDictionaryStringBool(JSONObject jsonObj, Dictionary<string, bool> dict, string fieldName)
        {
            var tempObj = new JSONObject();
            foreach (var pair in dict)
            {
                tempObj.AddField(pair.Key, pair.Value);
            }
            jsonObj.AddField(fieldName, tempObj);
        }

        /// <summary>
        /// Typed as ARRAY up front, so an empty input still yields an array-typed value;
        /// GetListFloatField reads it back.
        /// </summary>
        public static void AddListFloat(JSONObject jsonObj, List<float> inputList, string fieldName)
        {
            var tempObj = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var item in inputList)
            {
                tempObj.Add(item);
            }
            jsonObj.AddField(fieldName, tempObj);
        }

        /// <summary>
        /// GetListIntField reads these back through a float-to-int cast.
        /// </summary>
        public static void AddListInt(JSONObject jsonObj, List<int> inputList, string fieldName) 
        {
            var tempObj = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var item in inputList)
            {
                tempObj.Add(item);
            }
            jsonObj.AddField(fieldName, tempObj);
        }

        /// <summary>
        /// Extension form of the list writers; GetListStringField reads the array back.
        /// </summary>
        public static void AddListString(this JSONObject jsonObj, List<string> inputList, string fieldName) 
        {
            var tempObj = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var item in inputList)
            {
                tempObj.Add(item);
            }
            jsonObj.AddField(fieldName, tempObj);
        }

        /// <summary>
        /// Writes x, y, z in that order as a three-element array, the layout GetVector3Field
        /// expects.
        /// </summary>
        public static void AddVector3(JSONObject jsonObj, Vector3 inputVector3, string fieldName) 
        {
            var tempObj = new JSONObject(JSONObject.Type.ARRAY);
            tempObj.Add(inputVector3.x);
            tempObj.Add(inputVector3.y);
            tempObj.Add(inputVector3.z);
            jsonObj.AddField(fieldName, tempObj);
        }

        #endregion

    }
}
