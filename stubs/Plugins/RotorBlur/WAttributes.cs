// Stand-in for the rotor-blur asset's inspector attributes (W_ prefix): plain attributes holding their text.
using UnityEngine;

public class W_HeaderAttribute : PropertyAttribute
{
    public readonly string header, tooltip;
    public readonly int size;
    public W_HeaderAttribute(string header, string tooltip, int size) { this.header = header; this.tooltip = tooltip; this.size = size; }
}

public class W_ToolTip : PropertyAttribute
{
    public readonly string tooltip;
    public W_ToolTip(string tooltip) { this.tooltip = tooltip; }
}
