/*
 * Fills a config object's public fields from a Lua table by reflection, matching each field name
 * to a table key. Scalar values are parsed into enums or converted to the field's type, and
 * array-like tables become int, string, float or object arrays. InitData, a virtual hook that is
 * empty here, runs after all fields are processed.
 */
using XLua;
using System;
using System.Reflection;

[Serializable]
public class ConfigData
{
    public void LoadCfg(LuaTable cfg)
    {
        // GetFields without binding flags returns public fields only, so non-public fields are
        // never loaded; a key whose value is null leaves the field unchanged.
        foreach (FieldInfo fieldInfo in GetType().GetFields())
        {
            object luaTable;
            cfg.Get(fieldInfo.Name, out luaTable);
            if (luaTable != null)
            {
                if (!(luaTable is LuaTable))
                {
                    // If parsing or conversion throws, the error is logged and SetValue still
                    // receives the unconverted Lua value.
                    try
                    {
                        // Enums are parsed from the value's text, so either a member name or a
                        // numeric string works.
                        if (fieldInfo.FieldType.IsEnum)
                        {
                            luaTable = Enum.Parse(fieldInfo.FieldType, luaTable.ToString());
                        }
                        else
                        {
                            luaTable = Convert.ChangeType(luaTable, fieldInfo.FieldType);
                        }
                    }
                    catch (Exception e)
                    {
                        Utility.LogError("LoadCfg Error" + cfg.ToString() + e.Message);
                    }
                    fieldInfo.SetValue(this, luaTable);
                }
                else
                {
                    if (luaTable is LuaTable)
                    {
                        LuaTable table = luaTable as LuaTable;
                        // An empty table (Length 0) leaves the field unchanged.
                        if (table.Length != 0)
                        {
                            // Array size comes from Length, and only the array part (indices
                            // 1..Length) is read; hash keys are ignored.
                            object[] array = new object[table.Length];
                            for (int i = 0; i < array.Length; i++)
                            {
                                table.Get(i + 1, out array[i]);
                            }
                            if (fieldInfo.FieldType == typeof(int[]))
                            {
                                // Each element goes through double and is rounded by
                                // Convert.ToInt32, which rounds halves to even: 2.5 becomes 2 and
                                // 3.5 becomes 4.
                                int[] ints = Array.ConvertAll<double, int>(Array.ConvertAll<object, double>(array, ((object s) => Convert.ToDouble(s))), ((double s) => Convert.ToInt32(s)));
                                fieldInfo.SetValue(this, ints);
                            }
                            else
                            {
                                if (fieldInfo.FieldType == typeof(string[]))
                                {
                                    string[] strings = Array.ConvertAll<object, string>(array, ((object s) => Convert.ToString(s)));
                                    fieldInfo.SetValue(this, strings);
                                }
                                else
                                {
                                    if (fieldInfo.FieldType == typeof(float[]))
                                    {
                                        // Floats are parsed from each element's text, so the
                                        // result depends on the current culture's number format.
                                        float[] floats = Array.ConvertAll<object, float>(array, ((object s) => float.Parse(s.ToString())));
                                        fieldInfo.SetValue(this, floats);
                                    }
                                    else
                                    {
                                        // Array fields of any other element type are left unset.
                                        if (fieldInfo.FieldType == typeof(object[]))
                                        {
                                            fieldInfo.SetValue(this, array);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // Runs even when some fields failed to convert.
        InitData();
    }

    public virtual void InitData()
    {
    }
}
