// Stand-in for xLua's LuaTable (XLua): a Lua table read from C#; here a MoonSharp Table.
// Lua integers come back as long, other numbers as double, tables as LuaTable.
using System;
using System.Collections;
using System.Collections.Generic;
using MoonSharp.Interpreter;

namespace XLua
{
    public class LuaTable
    {
        internal readonly Table Table;

        internal LuaTable(Table table)
        {
            Table = table;
        }

        public int Length
        {
            get { return Table.Length; }
        }

        public T Get<T>(string key)
        {
            return ToType<T>(ToClr(Table.Get(key)));
        }

        public void Get<TKey, TValue>(TKey key, out TValue value)
        {
            value = ToType<TValue>(ToClr(Table.Get(ToDyn(key))));
        }

        /// <summary>
        /// Follows a dotted path ("map.tiles") through nested tables; a missing step gives default.
        /// </summary>
        public T GetInPath<T>(string path)
        {
            object current = this;
            foreach (string part in path.Split('.'))
            {
                LuaTable table = current as LuaTable;
                if (table == null)
                {
                    return default(T);
                }
                current = ToClr(table.Table.Get(part));
            }
            return ToType<T>(current);
        }

        /// <summary>
        /// The array part 1..Length in order, then the other keys.
        /// </summary>
        public IEnumerable GetKeys()
        {
            int length = Table.Length;
            for (int i = 1; i <= length; i++)
            {
                yield return (long)i;
            }
            List<object> rest = new List<object>();
            foreach (TablePair pair in Table.Pairs)
            {
                object key = ToClr(pair.Key);
                if (key is long && (long)key >= 1 && (long)key <= length)
                {
                    continue;
                }
                rest.Add(key);
            }
            foreach (object key in rest)
            {
                yield return key;
            }
        }

        internal static object ToClr(DynValue v)
        {
            switch (v.Type)
            {
                case DataType.Nil:
                case DataType.Void:
                    return null;
                case DataType.Boolean:
                    return v.Boolean;
                case DataType.Number:
                    double d = v.Number;
                    // MoonSharp stores every Lua number as a double, so a whole value such as 2.0
                    // comes back as long here, the same as 2. Lua 5.3 under xLua keeps 2.0 a
                    // float. The 9.2e18 bound keeps the cast inside long's range of about 9.22e18.
                    if (Math.Floor(d) == d && Math.Abs(d) < 9.2e18)
                    {
                        return (long)d;
                    }
                    return d;
                case DataType.String:
                    return v.String;
                case DataType.Table:
                    return new LuaTable(v.Table);
                default:
                    return v.ToObject();
            }
        }

        private static DynValue ToDyn(object key)
        {
            if (key is string)
            {
                return DynValue.NewString((string)key);
            }
            if (key is bool)
            {
                return DynValue.NewBoolean((bool)key);
            }
            if (key is LuaTable)
            {
                return DynValue.NewTable(((LuaTable)key).Table);
            }
            return DynValue.NewNumber(Convert.ToDouble(key));
        }

        private static T ToType<T>(object value)
        {
            if (value == null)
            {
                return default(T);
            }
            if (value is T)
            {
                return (T)value;
            }
            if (typeof(T).IsPrimitive || typeof(T) == typeof(string) || typeof(T) == typeof(decimal))
            {
                return (T)Convert.ChangeType(value, typeof(T));
            }
            return default(T);
        }

        public override string ToString()
        {
            return "table :" + Table.GetHashCode();
        }
    }
}
