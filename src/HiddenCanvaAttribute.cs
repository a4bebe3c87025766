/*
 * Marker attribute without members for classes, structs, enums and delegates; it is not inherited.
 */
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Delegate, Inherited = false)]
public sealed class HiddenCanvaAttribute : Attribute
{
    public HiddenCanvaAttribute()
    {
    }
}
