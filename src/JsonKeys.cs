using UnityEngine;

/// <summary>
/// JsonKeys - just a class using of keys to prefecth Xls sheet give us
/// </summary>
public class JsonKeys
{
    /// <summary>
    /// These strings are the keys themselves, so changing one changes which field is read.
    /// </summary>
    public static readonly string Id = "Id";

    public static readonly string Name = "Name";
    public static readonly string Price = "Price";
    public static readonly string FreePrize = "FreePrize";

    public static readonly string Night = "Night";

    public static readonly string CustomColor = "CustomColor";
    public static readonly string CustomLight = "CustomLight";
    public static readonly string Switch = "Switch";

    public static readonly string CustomFeature = "CustomFeature";
}
