using UnityEngine;

/// <summary>  
/// 屏蔽字data
/// </summary>  
public class ConfigNameFilterData : ConfigBase
{
    /// <summary>
    /// The loader reads only name_filter, one blocked word per row.
    /// </summary>
    public int id;
    public string name_filter;
}
