// Stand-in for SLua's [CustomLuaClass] attribute (marks classes exported to Lua; no Lua runs here).
using System;

namespace SLua
{
    public class CustomLuaClassAttribute : Attribute
    {
    }
}
