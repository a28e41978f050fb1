// Stand-in for the XLua library (Lua binding for Unity): only the attributes and flag the game's code names.
using System;

namespace XLua
{
    public enum GenFlag { No = 0, GCOptimize = 1 }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class LuaCallCSharpAttribute : Attribute
    {
        public GenFlag Flag { get; private set; }
        public LuaCallCSharpAttribute(GenFlag flag = GenFlag.No) { Flag = flag; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class CSharpCallLuaAttribute : Attribute { }
}
