// Stand-in for the rotor-blur asset's inspector attributes (W_ prefix): plain attributes that nothing reads.
using System;

public class W_HeaderAttribute : Attribute
{
    public W_HeaderAttribute(string header, string tooltip, int size) { }
}

public class W_ToolTip : Attribute
{
    public W_ToolTip(string tooltip) { }
}
