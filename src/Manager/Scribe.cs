/*
 * Reads and writes game state as attributes on XML elements. One static mode switches every method
 * between storing the ref value into the node and loading it back from the node. Because each
 * method takes the node, a name and a ref value, the same sequence of calls serves both
 * directions, provided mode is set first. Collections are flattened into one attribute with '|'
 * after each item, and dictionaries and key-value lists use two attributes ending in _key and
 * _value. Configs are stored by id and resolved through TabelManager, objects with ids through
 * IdManager, and maps through GlobalMapManager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;
using Valvara.Util;

namespace Valvara.Manager
{
    /// <summary>
    /// mode starts as Load. Callers set it to Save before writing and back to Load before reading,
    /// since no method takes the direction as an argument.
    /// </summary>
    public static class Scribe
    {
        /// <summary>
        /// 存取模式
        /// </summary>
        public static LoadSaveMode mode = LoadSaveMode.Load;

        /// <summary>
        /// 存取string
        /// </summary>
        public static void SerializeString(XmlElement node, string name, ref string value)
        {
            // On load, a missing attribute yields an empty string rather than null, because
            // XmlElement.GetAttribute returns an empty string when the attribute is absent.
            switch (mode)
            {
                case LoadSaveMode.Save:
                    node.SetAttribute(name, value);
                    break;
                case LoadSaveMode.Load:
                    value = node.GetAttribute(name);
                    break;
            }
        }

        /// <summary>
        /// 存取bool
        /// </summary>
        public static void SerializeBool(XmlElement node, string name, ref bool value)
        {
            // Saved through bool.ToString, which gives True or False.
            switch (mode)
            {
                case LoadSaveMode.Save:
                    node.SetAttribute(name, value.ToString());
                    break;
                case LoadSaveMode.Load:
                    // A missing attribute loads as false. A present value must be text that
                    // bool.Parse accepts, or the parse throws.
                    if (node.HasAttribute(name))
                    {
                        value = bool.Parse(node.GetAttribute(name));
                    }
                    else
                    {
                        value = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Here the node is the event's own element, not an attribute holder. Saving a null value
        /// writes nothing. Loading with a null node leaves value untouched; otherwise a new
        /// TickEvent reads itself from the node.
        /// </summary>
        public static void SerializeTickEvent(XmlElement node, ref TickEvent value)
        {
            switch (mode)
            {
                case LoadSaveMode.Save:
                    if (value != null)
                    {
                        value.Serialize(node);
                    }
                    break;
                case LoadSaveMode.Load:
                    if (node != null)
                    {
                        value = new TickEvent();
                        value.Serialize(node);
                    }
                    break;
            }
        }

        /// <summary>
        /// 存取int
        /// </summary>
        public static void SerializeInt(XmlElement node, string name, ref int value, int def = 0)
        {
            // Parsed with int.Parse, which throws if the text is not an integer.
            switch (mode)
            {
                case LoadSaveMode.Save:
                    node.SetAttribute(name, value.ToString());
                    break;
                case LoadSaveMode.Load:
                    // A missing attribute yields def, which is 0 unless the caller passes another
                    // value.
                    if (node.HasAttribute(name))
                    {
                        value = int.Parse(node.GetAttribute(name));
                    }
                    else
                    {
                        value = def;
                    }
                    break;
            }
        }

        /// <summary>
        /// 存取float
        /// </summary>
        public static void SerializeFloat(XmlElement node, string name, ref float value, float def = 0f)
        {
            switch (mode)
            {
                case LoadSaveMode.Save:
                    // The invariant culture keeps '.' as the decimal separator, so 1.5 saved on a
                    // machine that uses a comma still reads back as 1.5.
                    node.SetAttribute(name, value.ToString(CultureInfo.InvariantCulture));
                    break;
                case LoadSaveMode.Load:
                    if (node.HasAttribute(name))
                    {
                        value = float.Parse(node.GetAttribute(name), CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // A missing attribute yields def. Present text is parsed with the same
                        // invariant culture.
                        value = def;
                    }
                    break;
            }
        }

        /// <summary>
        /// 存取Vector2
        /// </summary>
        public static void SerializeVector2(XmlElement node, string name, ref Vector2 value)
        {
            // The text format belongs to String2Util. On load, a missing attribute hands its
            // parser an empty string.
            switch (mode)
            {
                case LoadSaveMode.Save:
                    node.SetAttribute(name, String2Util.Vector22String(value));
                    break;
                case LoadSaveMode.Load:
                    value = String2Util.String2Vector2(node.GetAttribute(name));
                    break;
            }
        }
        /// <summary>
        /// 存取Vector2Int
        /// </summary>
        public static void SerializeVector2Int(XmlElement node, string name, ref Vector2Int value)
        {
            switch (mode)
            {
                case LoadSaveMode.Save:
                    node.SetAttribute(name, String2Util.Vector2Int2String(value));
                    break;
                case LoadSaveMode.Load:
                    // As with Vector2, the string format and its parsing belong to String2Util.
                    value = String2Util.String2Vector2Int(node.GetAttribute(name));
                    break;
            }
        }
        /// <summary>
        /// 存取Vector3
        /// </summary>
        public static void SerializeVector3(XmlElement node, string name, ref Vector3 value)
        {
            switch (mode)
            {
                case LoadSaveMode.Save:
                    node.SetAttribute(name, String2Util.Vector32String(value));
                    break;
                case LoadSaveMode.Load:
                    // On load, a missing attribute passes an empty string to String2Vector3.
                    value = String2Util.String2Vector3(node.GetAttribute(name));
                    break;
            }
        }

        /// <summary>
        /// 存取朝向
        /// </summary>
        public static void SerializeQuaternion(XmlElement node, string name, ref Quaternion value)
        {
            switch (mode)
            {
                case LoadSaveMode.Save:
                    node.SetAttribute(name, String2Util.Quaternion2String(value));
                    break;
                case LoadSaveMode.Load:
                    // The rotation is stored as text in the form produced by
                    // String2Util.Quaternion2String.
                    value = String2Util.String2Quaternion(node.GetAttribute(name));
                    break;
            }
        }

        /// <summary>
        /// Uses the fixed attribute names configType and configId, so one node holds at most one
        /// config. A null node returns at once in both modes.
        /// </summary>
        public static void SerializeConfig<T>(XmlElement node, ref T value) where T : Config
        {
            if (node == null)
            {
                return;
            }
            switch (mode)
            {
                case LoadSaveMode.Save:
                    // Saving a null config writes nothing. On load, a node without configType
                    // leaves value unchanged, so the field keeps whatever it held before.
                    if (value != null)
                    {
                        node.SetAttribute("configType", value.GetType().Name);
                        node.SetAttribute("configId", value.id);
                    }
                    break;
                case LoadSaveMode.Load:
                    if (node.HasAttribute("configType"))
                    {
                        // The type is stored as GetType().Name, so lookup is by the runtime class
                        // name. A result of another type becomes null through as T.
                        value = Singleton<TabelManager>.Instance.GetConfig(node.GetAttribute("configType"), node.GetAttribute("configId")) as T;
                    }
                    break;
            }
        }
        /// <summary>
        /// 存取枚举
        /// </summary>
        public static void SerializeEnum<T>(XmlElement node, string name, ref T value)
        {
            // Saved by name through ToString.
            switch (mode)
            {
                case LoadSaveMode.Save:
                    node.SetAttribute(name, value.ToString());
                    break;
                case LoadSaveMode.Load:
                    // A missing, empty or unparsable name loads as default(T), the enum value of
                    // zero.
                    string str = node.GetAttribute(name);
                    if (string.IsNullOrEmpty(str))
                    {
                        value = default(T);
                        return;
                    }
                    try
                    {
                        value = (T)Enum.Parse(typeof(T), str);
                    }
                    catch
                    {
                        value = default(T);
                    }
                    break;
            }
        }
        /// <summary>
        /// 存取枚举列表
        /// </summary>
        public static void SerializeEnumList<T>(XmlElement rootData, string name, ref List<T> value)
        {
            // Each item is followed by '|', so [A, B] saves as A|B| and an empty list saves as an
            // empty string.
            switch (mode)
            {
                case LoadSaveMode.Save:
                    {
                        string str = "";
                        for (int i = 0; i < value.Count; i++)
                        {
                            str += value[i] + "|";
                        }
                        rootData.SetAttribute(name, str);
                    }
                    break;
                case LoadSaveMode.Load:
                    {
                        // On load the list is always replaced, so a missing attribute gives an
                        // empty list.
                        value = new List<T>();
                        string str = rootData.GetAttribute(name);
                        if (!string.IsNullOrEmpty(str))
                        {
                            // RemoveEmptyEntries drops the empty piece after the final '|'. An
                            // unknown name adds default(T), so positions are kept.
                            string[] ss = str.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            for (int i = 0; i < ss.Length; i++)
                            {
                                try
                                {
                                    value.Add((T)Enum.Parse(typeof(T), ss[i]));
                                }
                                catch
                                {
                                    value.Add(default(T));
                                }
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 存取配置列表
        /// </summary>
        public static void SerializeConfigList<T>(XmlElement rootData, string name, ref List<T> value) where T : Config
        {
            // Stores config ids only. On load each id goes through TabelManager.GetConfig, and a
            // config that is not a T becomes null through as T, which keeps the list length.
            switch (mode)
            {
                case LoadSaveMode.Save:
                    {
                        string str = "";
                        for (int i = 0; i < value.Count; i++)
                        {
                            str += value[i].id + "|";
                        }
                        rootData.SetAttribute(name, str);
                    }
                    break;
                case LoadSaveMode.Load:
                    {
                        value = new List<T>();
                        string str = rootData.GetAttribute(name);
                        if (!string.IsNullOrEmpty(str))
                        {
                            string[] ss = str.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            for (int i = 0; i < ss.Length; i++)
                            {
                                value.Add(Singleton<TabelManager>.Instance.GetConfig(ss[i]) as T);
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Null slots are saved as -1, so a two-slot array whose second slot is null saves as the
        /// first id, then |-1|.
        /// </summary>
        public static void SerializeConfigArray<T>(XmlElement rootData, string name, ref T[] value) where T : Config
        {
            switch (mode)
            {
                case LoadSaveMode.Save:
                    {
                        string str = "";
                        for (int i = 0; i < value.Length; i++)
                        {
                            if (value[i] == null)
                            {
                                str += "-1|";
                            }
                            else
                            {
                                str += value[i].id + "|";
                            }
                        }
                        rootData.SetAttribute(name, str);
                    }
                    break;
                case LoadSaveMode.Load:
                    {
                        // A missing or empty attribute leaves value unchanged. Otherwise a new
                        // array sized to the number of pieces is made, and slots read as -1 stay
                        // null.
                        string str = rootData.GetAttribute(name);
                        if (!string.IsNullOrEmpty(str))
                        {
                            string[] ss = str.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            value = new T[ss.Length];
                            for (int i = 0; i < ss.Length; i++)
                            {
                                if (!ss[i].Equals("-1"))
                                {
                                    value[i] = Singleton<TabelManager>.Instance.GetConfig(ss[i]) as T;
                                }
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 存取配置列表
        /// </summary>
        public static void SerializeConfigList(XmlElement rootData, string name, ref List<Config> value)
        {
            // Works like the generic version but without the cast, so every resolved config is
            // kept whatever its type.
            switch (mode)
            {
                case LoadSaveMode.Save:
                    {
                        string str = "";
                        for (int i = 0; i < value.Count; i++)
                        {
                            str += value[i].id + "|";
                        }
                        rootData.SetAttribute(name, str);
                    }
                    break;
                case LoadSaveMode.Load:
                    {
                        value = new List<Config>();
                        string str = rootData.GetAttribute(name);
                        if (!string.IsNullOrEmpty(str))
                        {
                            string[] ss = str.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            for (int i = 0; i < ss.Length; i++)
                            {
                                value.Add(Singleton<TabelManager>.Instance.GetConfig(ss[i]));
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 存取列表;只支持int,string,bool,float
        /// </summary>
        public static void SerializeList<T>(XmlElement rootData, string name, ref List<T> value)
        {
            // Items are written through string concatenation and read back with
            // Convert.ChangeType. Unlike SerializeFloat, both conversions here use the current
            // culture.
            switch (mode)
            {
                case LoadSaveMode.Save:
                    {
                        string str = "";
                        for (int i = 0; i < value.Count; i++)
                        {
                            str += value[i] + "|";
                        }
                        rootData.SetAttribute(name, str);
                    }
                    break;
                case LoadSaveMode.Load:
                    {
                        // On load the list is always replaced, so a missing attribute gives an
                        // empty list.
                        value = new List<T>();
                        string str = rootData.GetAttribute(name);
                        if (!string.IsNullOrEmpty(str))
                        {
                            // Only the final '|' is removed and empty pieces are kept. '1|2|'
                            // splits into 1 and 2, and a list holding one empty string saves as
                            // '|' and reads back as one empty string.
                            string[] ss = str.Remove(str.Length - 1).Split("|".ToCharArray());
                            for (int i = 0; i < ss.Length; i++)
                            {
                                // Convert.ChangeType throws on text that cannot be converted to T.
                                value.Add((T)Convert.ChangeType(ss[i], typeof(T)));
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Array form of SerializeList. Saving a null array writes nothing, and on load a missing
        /// or empty attribute leaves value as it was, so an empty array does not come back as a new
        /// empty array.
        /// </summary>
        public static void SerializeArray<T>(XmlElement rootData, string name, ref T[] value)
        {
            switch (mode)
            {
                case LoadSaveMode.Save:
                    if (value != null)
                    {
                        string str = "";
                        for (int i = 0; i < value.Length; i++)
                        {
                            str += value[i] + "|";
                        }
                        rootData.SetAttribute(name, str);
                    }
                    break;
                case LoadSaveMode.Load:
                    {
                        string str = rootData.GetAttribute(name);
                        if (!string.IsNullOrEmpty(str))
                        {
                            // As in SerializeList, only the final '|' is removed, and the new
                            // array has one slot per piece.
                            string[] ss = str.Remove(str.Length - 1).Split("|".ToCharArray());
                            value = new T[ss.Length];
                            for (int i = 0; i < ss.Length; i++)
                            {
                                value[i] = (T)Convert.ChangeType(ss[i], typeof(T));
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 存取Vector3列表
        /// </summary>
        public static void SerializeVector3List(XmlElement rootData, string name, ref List<Vector3> value)
        {
            // Each vector is written with String2Util and followed by '|'. Empty pieces are
            // dropped on load.
            switch (mode)
            {
                case LoadSaveMode.Save:
                    {
                        string str = "";
                        for (int i = 0; i < value.Count; i++)
                        {
                            str += String2Util.Vector32String(value[i]) + "|";
                        }
                        rootData.SetAttribute(name, str);
                    }
                    break;
                case LoadSaveMode.Load:
                    {
                        value = new List<Vector3>();
                        string str = rootData.GetAttribute(name);
                        if (!string.IsNullOrEmpty(str))
                        {
                            string[] ss = str.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            for (int i = 0; i < ss.Length; i++)
                            {
                                value.Add(String2Util.String2Vector3(ss[i]));
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 存取ID列表
        /// </summary>
        public static void SerializeIdList<T>(XmlElement rootNode, string name, ref List<T> value) where T : Thing
        {
            // Null entries are stored as -1 and read back as null, so positions match. [a, null]
            // becomes a's id, then -1, written through SerializeList<int>.
            switch (mode)
            {
                case LoadSaveMode.Save:
                    {
                        List<int> ids = new List<int>();
                        foreach (T t in value)
                        {
                            if (t == null)
                            {
                                ids.Add(-1);
                            }
                            else
                            {
                                ids.Add(t.GetId());
                            }
                        }
                        SerializeList<int>(rootNode, name, ref ids);
                    }
                    break;
                case LoadSaveMode.Load:
                    {
                        value = new List<T>();
                        List<int> ids = new List<int>();
                        SerializeList<int>(rootNode, name, ref ids);
                        foreach (int id in ids)
                        {
                            if (id > -1)
                            {
                                // Every non-negative id is looked up in IdManager. An object of
                                // another type becomes null through as T.
                                value.Add(TransientSingleton<IdManager>.CurrentInstance.Find(id) as T);
                            }
                            else
                            {
                                value.Add(null);
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Array form of SerializeIdList. The loaded array has one slot per saved id, and -1 slots
        /// keep their null default.
        /// </summary>
        public static void SerializeIdArray<T>(XmlElement rootNode, string name, ref T[] value) where T : Thing
        {
            switch (mode)
            {
                case LoadSaveMode.Save:
                    {
                        List<int> ids = new List<int>();
                        foreach (T t in value)
                        {
                            if (t == null)
                            {
                                ids.Add(-1);
                            }
                            else
                            {
                                ids.Add(t.GetId());
                            }
                        }
                        SerializeList<int>(rootNode, name, ref ids);
                    }
                    break;
                case LoadSaveMode.Load:
                    {
                        List<int> ids = new List<int>();
                        SerializeList<int>(rootNode, name, ref ids);
                        value = new T[ids.Count];
                        for (int i = 0; i < ids.Count; i++)
                        {
                            if (ids[i] > -1)
                            {
                                value[i] = TransientSingleton<IdManager>.CurrentInstance.Find(ids[i]) as T;
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Each IDCount is written with its ToString and read back with String2Util.String2IDCount,
        /// so those two formats have to agree.
        /// </summary>
        public static void SerializeIdCountList(XmlElement rootNode, string name, ref List<IDCount> value)
        {
            switch (mode)
            {
                case LoadSaveMode.Save:
                    {
                        string str = "";
                        foreach (var v in value)
                        {
                            str += v.ToString() + "|";
                        }
                        rootNode.SetAttribute(name, str);
                    }
                    break;
                case LoadSaveMode.Load:
                    {
                        value = new List<IDCount>();
                        string str = rootNode.GetAttribute(name);
                        if (!string.IsNullOrEmpty(str))
                        {
                            string[] ss = str.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            for (int i = 0; i < ss.Length; i++)
                            {
                                value.Add(String2Util.String2IDCount(ss[i]));
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Saving null writes nothing. On load, a missing or empty attribute leaves value
        /// unchanged.
        /// </summary>
        public static void SerializeIdCount(XmlElement rootNode, string name, ref IDCount value)
        {
            switch (mode)
            {
                case LoadSaveMode.Save:
                    {
                        if (value != null)
                        {
                            rootNode.SetAttribute(name, value.ToString());
                        }
                    }
                    break;
                case LoadSaveMode.Load:
                    {
                        string str = rootNode.GetAttribute(name);
                        if (!string.IsNullOrEmpty(str))
                        {
                            value = String2Util.String2IDCount(str);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// A null array writes nothing. On load, a missing or empty attribute leaves value
        /// unchanged, and empty pieces are dropped.
        /// </summary>
        public static void SerializeIdCountArray(XmlElement rootNode, string name, ref IDCount[] value)
        {
            switch (mode)
            {
                case LoadSaveMode.Save:
                    {
                        if (value != null)
                        {
                            string str = "";
                            foreach (var v in value)
                            {
                                str += v.ToString() + "|";
                            }
                            rootNode.SetAttribute(name, str);
                        }
                    }
                    break;
                case LoadSaveMode.Load:
                    {
                        string str = rootNode.GetAttribute(name);
                        if (!string.IsNullOrEmpty(str))
                        {
                            string[] ss = str.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            value = new IDCount[ss.Length];
                            for (int i = 0; i < ss.Length; i++)
                            {
                                value[i] = String2Util.String2IDCount(ss[i]);
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 保存与加载存唯一ID的Thing
        /// </summary>
        public static void SerializeThing<T>(XmlElement rootNode, string name, ref T value) where T : Thing
        {
            // Stores only the object's id. Saving null writes no attribute, and loading without
            // that attribute leaves value unchanged.
            switch (mode)
            {
                case LoadSaveMode.Save:
                    {
                        if (value != null)
                        {
                            int id = value.GetId();
                            SerializeInt(rootNode, name, ref id);
                        }
                    }
                    break;
                case LoadSaveMode.Load:
                    {
                        if (rootNode.HasAttribute(name))
                        {
                            int id = 0;
                            // Reuses SerializeInt, which checks the same mode, so here it reads
                            // the id.
                            SerializeInt(rootNode, name, ref id);
                            // The lookup goes through Find<T> with the id that was read.
                            value = TransientSingleton<IdManager>.CurrentInstance.Find<T>(id);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 存取键值对列表
        /// </summary>
        public static void SerializeKVList<T1, T2>(XmlElement rootNode, string name, ref List<KeyValuePair<T1, T2>> value)
        {
            // Keys and values are split into two lists and saved under name_key and name_value
            // with SerializeList, so both types must be ones that SerializeList can convert back
            // from text.
            switch (mode)
            {
                case LoadSaveMode.Save:
                    {
                        List<T1> keys = new List<T1>();
                        List<T2> values = new List<T2>();
                        foreach (var kv in value)
                        {
                            keys.Add(kv.Key);
                            values.Add(kv.Value);
                        }
                        SerializeList(rootNode, name + "_key", ref keys);
                        SerializeList(rootNode, name + "_value", ref values);
                    }
                    break;
                case LoadSaveMode.Load:
                    {
                        List<T1> keys = new List<T1>();
                        List<T2> values = new List<T2>();
                        SerializeList(rootNode, name + "_key", ref keys);
                        SerializeList(rootNode, name + "_value", ref values);
                        value = new List<KeyValuePair<T1, T2>>();
                        // Pairs are rebuilt by index over the key count, so the value list needs
                        // at least as many items as the key list.
                        for (int i = 0; i < keys.Count; i++)
                        {
                            value.Add(new KeyValuePair<T1, T2>(keys[i], values[i]));
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 存取字典
        /// </summary>
        public static void SerializeDictionary<T1, T2>(XmlElement rootNode, string name, ref Dictionary<T1, T2> value)
        {
            // Uses the same two-list scheme as SerializeKVList, and on load a new dictionary is
            // filled by index.
            switch (mode)
            {
                case LoadSaveMode.Save:
                    {
                        List<T1> keys = new List<T1>();
                        List<T2> values = new List<T2>();
                        foreach (var kv in value)
                        {
                            keys.Add(kv.Key);
                            values.Add(kv.Value);
                        }
                        SerializeList(rootNode, name + "_key", ref keys);
                        SerializeList(rootNode, name + "_value", ref values);
                    }
                    break;
                case LoadSaveMode.Load:
                    {
                        List<T1> keys = new List<T1>();
                        List<T2> values = new List<T2>();
                        SerializeList(rootNode, name + "_key", ref keys);
                        SerializeList(rootNode, name + "_value", ref values);
                        value = new Dictionary<T1, T2>();
                        for (int i = 0; i < keys.Count; i++)
                        {
                            // Dictionary.Add throws if two loaded keys are equal.
                            value.Add(keys[i], values[i]);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 存取字典
        /// </summary>
        public static void SerializeConfigDictionary<T1, T2>(XmlElement rootNode, string name, ref Dictionary<T1, T2> value) where T1 : Config
        {
            // Keys are configs saved by id through SerializeConfigList<T1>, and values go through
            // SerializeList.
            switch (mode)
            {
                case LoadSaveMode.Save:
                    {
                        List<T1> keys = new List<T1>();
                        List<T2> values = new List<T2>();
                        foreach (var kv in value)
                        {
                            keys.Add(kv.Key);
                            values.Add(kv.Value);
                        }
                        SerializeConfigList(rootNode, name + "_key", ref keys);
                        SerializeList(rootNode, name + "_value", ref values);
                    }
                    break;
                case LoadSaveMode.Load:
                    {
                        List<T1> keys = new List<T1>();
                        List<T2> values = new List<T2>();
                        SerializeConfigList(rootNode, name + "_key", ref keys);
                        SerializeList(rootNode, name + "_value", ref values);
                        value = new Dictionary<T1, T2>();
                        for (int i = 0; i < keys.Count; i++)
                        {
                            // A key that did not resolve to a T1 is null here, and Dictionary.Add
                            // rejects a null key.
                            value.Add(keys[i], values[i]);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 存取字典
        /// </summary>
        public static void SerializeEnumThingDictionary<T1, T2>(XmlElement rootNode, string name, ref Dictionary<T1, T2> value) where T2 : Thing
        {
            // Enum keys are stored by name and Thing values by id. An unknown key name loads as
            // the enum's default value, and an unresolved value loads as null.
            switch (mode)
            {
                case LoadSaveMode.Save:
                    {
                        List<T1> keys = new List<T1>();
                        List<T2> values = new List<T2>();
                        foreach (var kv in value)
                        {
                            keys.Add(kv.Key);
                            values.Add(kv.Value);
                        }
                        SerializeEnumList(rootNode, name + "_key", ref keys);
                        SerializeIdList(rootNode, name + "_value", ref values);
                    }
                    break;
                case LoadSaveMode.Load:
                    {
                        List<T1> keys = new List<T1>();
                        List<T2> values = new List<T2>();
                        SerializeEnumList(rootNode, name + "_key", ref keys);
                        SerializeIdList(rootNode, name + "_value", ref values);
                        value = new Dictionary<T1, T2>();
                        for (int i = 0; i < keys.Count; i++)
                        {
                            value.Add(keys[i], values[i]);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 存取地图配置
        /// </summary>
        public static void SerializeMap(XmlElement rootNode, string name, ref MapManager value)
        {
            // Stores the map's terrain id under name plus "id", so the name map gives the
            // attribute mapid. On load that id is resolved through GlobalMapManager.Find.
            switch (mode)
            {
                case LoadSaveMode.Save:
                    {
                        int id = value.terrain.id;
                        SerializeInt(rootNode, name + "id", ref id);
                    }
                    break;
                case LoadSaveMode.Load:
                    {
                        int id = 0;
                        // A missing attribute reads as 0, which is then passed to Find.
                        SerializeInt(rootNode, name + "id", ref id);
                        value = TransientSingleton<GlobalMapManager>.CurrentInstance.Find(id);
                    }
                    break;
            }
        }
    }
}
