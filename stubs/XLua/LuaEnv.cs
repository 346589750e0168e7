// Stand-in for xLua's LuaEnv (XLua): a Lua state that runs chunks; here it hands on to MoonSharp.
using System;
using System.Reflection;
using MoonSharp.Interpreter;

namespace XLua
{
    public class LuaEnv : IDisposable
    {
        private Script _script;
        private LuaTable _global;

        // MoonSharp takes any loaded UnityEngine.* type (this stand-in) for a Unity player and then fails
        // to reach Unity's own asset API, printing an error; marking its platform detection as done
        // leaves it on plain .NET.
        static LuaEnv()
        {
            Type detector = typeof(Script).Assembly.GetType("MoonSharp.Interpreter.Platforms.PlatformAutoDetector");
            detector.GetField("m_AutoDetectionsDone", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        }

        public LuaEnv()
        {
            _script = new Script();
            _global = new LuaTable(_script.Globals);
        }

        public LuaTable Global
        {
            get { return _global; }
        }

        /// <summary>
        /// Runs the chunk (in env when given) and returns what it returns, converted like LuaTable values.
        /// </summary>
        public object[] DoString(string chunk, string chunkName = "chunk", LuaTable env = null)
        {
            DynValue result = _script.DoString(chunk, env != null ? env.Table : null, chunkName);
            if (result.Type == DataType.Tuple)
            {
                return Array.ConvertAll(result.Tuple, LuaTable.ToClr);
            }
            return result.IsVoid() ? new object[0] : new object[] { LuaTable.ToClr(result) };
        }

        public void Dispose()
        {
            _script = null;
            _global = null;
        }
    }
}
