/*
 * Keeps a per-config-type registry with separate static storage for each closed type T. LoadConfig
 * turns a tab-separated text table into instances of the type named by the asset, filling fields
 * by matching column headers to field names through reflection. It registers each instance in both
 * an ordered list and an id lookup. LoadReferenceConfig and LoadComplete then run each config's
 * hooks over the whole list, and GetNamed finds a config by id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using System.Reflection;
using UnityEngine;
using Valvara.Util;
using Object = UnityEngine.Object;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

namespace Valvara.Manager;

public static class DefDatabase<T> where T : Config
{
    /// <summary>
    /// Holds configs in insertion order; AllDefs returns this same list object, so callers see
    /// later additions.
    /// </summary>
    private static readonly List<T> defsList = new();
    /// <summary>
    /// Id-keyed index that Add keeps in step with defsList.
    /// </summary>
    private static readonly Dictionary<string, T> defsByName = new();

    public static List<T> AllDefs => defsList;

    public static void LoadConfig(TextAsset asset)
    {
        // Splitting on the CR and LF characters with empty entries removed handles both
        // line-ending styles and drops blank lines. Row 0 is ignored, row 1 holds the headers, and
        // data starts at row 2.
        var rows = asset.text.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        var titlels = rows[1].Split("\t".ToCharArray());
        for(var row = 2; row < rows.Length; row++)
        {
            var conArry = rows[row].Split("\t".ToCharArray());
            var dic = new Dictionary<string, string>();
            for(var i = 0; i < titlels.Length; i++)
            {
                // Columns under either of the two excluded header names are left out, as are empty
                // cells. An empty cell therefore leaves its field at the value the config's
                // constructor gives it.
                if(titlels[i].Equals("中文") || titlels[i].Equals("备注") || string.IsNullOrEmpty(conArry[i]))
                {
                    continue;
                }

                dic.Add(titlels[i], conArry[i]);
            }

            // The asset name must equal a type name in the Valvara namespace, and that type must
            // be castable to T.
            var config = (T)Activator.CreateInstance(Type.GetType("Valvara." + asset.name));
            // Static and non-public fields are included, so any field whose exact name matches a
            // header gets filled.
            var fields = config.GetType().GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            for(var i = 0; i < fields.Length; i++)
            {
                if(dic.ContainsKey(fields[i].Name))
                {
                    // Each branch converts the cell text according to the field's declared type.
                    // The array branches below split on '|' and drop empty parts, so "1|2||3" for
                    // an int[] gives {1, 2, 3}.
                    if(fields[i].FieldType.Equals(typeof(bool)))
                    {
                        fields[i].SetValue(config, bool.Parse(dic[fields[i].Name]));
                    }
                    else if(fields[i].FieldType.Equals(typeof(int)))
                    {
                        fields[i].SetValue(config, int.Parse(dic[fields[i].Name]));
                    }
                    else if(fields[i].FieldType.Equals(typeof(float)))
                    {
                        // Invariant culture makes '.' the decimal separator whatever the machine's
                        // locale is.
                        fields[i].SetValue(config, float.Parse(dic[fields[i].Name], CultureInfo.InvariantCulture));
                    }
                    else if(fields[i].FieldType.Equals(typeof(double)))
                    {
                        fields[i].SetValue(config, double.Parse(dic[fields[i].Name], CultureInfo.InvariantCulture));
                    }
                    else if(fields[i].FieldType.IsEnum)
                    {
                        // The cell must hold an enum member name, matched case-sensitively, or a
                        // numeric value.
                        fields[i].SetValue(config, System.Enum.Parse(System.Type.GetType(fields[i].FieldType.FullName), dic[fields[i].Name]));
                    }
                    else if(fields[i].FieldType.Equals(typeof(Vector2)))
                    {
                        fields[i].SetValue(config, dic[fields[i].Name].String2Vector2());
                    }
                    else if(fields[i].FieldType.Equals(typeof(BigInteger)))
                    {
                        fields[i].SetValue(config, BigInteger.Parse(dic[fields[i].Name]));
                    }
                    else if(fields[i].FieldType.Equals(typeof(IntRange)))
                    {
                        fields[i].SetValue(config, dic[fields[i].Name].String2IntRange());
                    }
                    else if(fields[i].FieldType.Equals(typeof(RangeFloat)))
                    {
                        fields[i].SetValue(config, dic[fields[i].Name].String2RangeFloat());
                    }
                    else if(fields[i].FieldType.Equals(typeof(IntRange[])))
                    {
                        var parts = dic[fields[i].Name].Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        var values = new IntRange[parts.Length];
                        for(var j = 0; j < parts.Length; j++)
                        {
                            values[j] = parts[j].String2IntRange();
                        }

                        fields[i].SetValue(config, values);
                    }
                    else if(fields[i].FieldType.Equals(typeof(IDCount)))
                    {
                        fields[i].SetValue(config, dic[fields[i].Name].String2IDCount());
                    }
                    else if(fields[i].FieldType.Equals(typeof(IDRange)))
                    {
                        fields[i].SetValue(config, dic[fields[i].Name].String2IDRange());
                    }
                    else if(fields[i].FieldType.Equals(typeof(IDRange[])))
                    {
                        var parts = dic[fields[i].Name].Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        var values = new IDRange[parts.Length];
                        for(var j = 0; j < parts.Length; j++)
                        {
                            values[j] = parts[j].String2IDRange();
                        }

                        fields[i].SetValue(config, values);
                    }
                    else if(fields[i].FieldType.Equals(typeof(IDRangeCount)))
                    {
                        fields[i].SetValue(config, dic[fields[i].Name].String2IDRangeCount());
                    }
                    else if(fields[i].FieldType.Equals(typeof(IDRangeCount[])))
                    {
                        var parts = dic[fields[i].Name].Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        var values = new IDRangeCount[parts.Length];
                        for(var j = 0; j < parts.Length; j++)
                        {
                            values[j] = parts[j].String2IDRangeCount();
                        }

                        fields[i].SetValue(config, values);
                    }
                    else if(fields[i].FieldType.Equals(typeof(int[])))
                    {
                        var parts = dic[fields[i].Name].Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        var values = new int[parts.Length];
                        for(var j = 0; j < parts.Length; j++)
                        {
                            values[j] = int.Parse(parts[j]);
                        }

                        fields[i].SetValue(config, values);
                    }
                    else if(fields[i].FieldType.Equals(typeof(float[])))
                    {
                        var parts = dic[fields[i].Name].Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        var values = new float[parts.Length];
                        for(var j = 0; j < parts.Length; j++)
                        {
                            values[j] = float.Parse(parts[j], CultureInfo.InvariantCulture);
                        }

                        fields[i].SetValue(config, values);
                    }
                    else if(fields[i].FieldType.Equals(typeof(string[])))
                    {
                        fields[i].SetValue(config, dic[fields[i].Name].Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                    }
                    else if(fields[i].FieldType.Equals(typeof(IDCount[])))
                    {
                        var parts = dic[fields[i].Name].Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        var values = new IDCount[parts.Length];
                        for(var j = 0; j < parts.Length; j++)
                        {
                            values[j] = parts[j].String2IDCount();
                        }

                        fields[i].SetValue(config, values);
                    }
                    else if(fields[i].FieldType.Equals(typeof(Vector2Int)))
                    {
                        fields[i].SetValue(config, dic[fields[i].Name].String2Vector2Int());
                    }
                    else if(fields[i].FieldType.Equals(typeof(Vector3)))
                    {
                        fields[i].SetValue(config, dic[fields[i].Name].String2Vector3());
                    }
                    else
                    {
                        // Any other field type receives the raw cell string, which is what string
                        // fields need.
                        fields[i].SetValue(config, dic[fields[i].Name]);
                    }

                    // Consumed columns are removed, so SetDic receives only the columns that
                    // matched no field.
                    dic.Remove(fields[i].Name);
                }
            }

            config.SetDic(dic);
            Add(config);
            // Each config is handed to TabelManager as well, after it is registered here.
            TabelManager.Instance.AddConfig(config);
        }
    }


    public static void Add(T config)
    {
        // A duplicate id is logged and gets a random number from 0 to 1000 appended, repeated
        // until the id is unique. For example, "a1" may become "a1482", and the config is then
        // stored under that new id.
        while(defsByName.ContainsKey(config.id))
        {
            Debug.LogError("Adding duplicate " + typeof(T) + " name: " + config.id);
            config.id += Mathf.RoundToInt(UnityEngine.Random.value * 1000).ToString();
        }

        defsList.Add(config);
        defsByName.Add(config.id, config);
        // Going past 65535 entries only logs an error; the config is still added.
        if(defsList.Count > ushort.MaxValue)
        {
            Debug.LogError("Too many " + typeof(T) + "; over " + ushort.MaxValue);
        }
    }

    public static void LoadReferenceConfig()
    {
        // Runs every registered config's reference hook in load order; LoadComplete below does the
        // same for the completion hook.
        foreach(var config in defsList)
        {
            config.LoadReferenceConfig();
        }
    }

    public static void LoadComplete()
    {
        foreach(var config in defsList)
        {
            config.LoadComplete();
        }
    }

    public static T GetNamed(string defName, bool errorOnFail = true)
    {
        T config;
        // With errorOnFail set, a missing id logs a warning naming the type, the id and how many
        // defs are loaded. In both modes a missing id returns default instead of throwing.
        if(errorOnFail)
        {
            if(!defsByName.TryGetValue(defName, out config))
            {
                Debug.LogWarning("找不到这个表" + typeof(T) + " named " + defName + ". There are " + defsList.Count + " defs of this type loaded.请找阿杰");
                return default;
            }

            return config;
        }
        return defsByName.TryGetValue(defName, out config) ? config : default;
    }
}
