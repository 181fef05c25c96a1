/*
 * Reads the filter-word rows from ConfigManager and collects each name_filter string in row order.
 * It hands the list to the StopWordFilter singleton's Init, and with no rows it only logs.
 */
using System.Collections.Generic;

/// <summary>
/// 屏蔽字
/// </summary>
public static class ConfigNameFilterDataMgr
{
    public static void Load()
    {
        ConfigNameFilterData[] filterDatas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigNameFilterData>();

        if (filterDatas != null && filterDatas.Length > 0)
        {
            List<string> keys = new List<string>();
            for (int i = 0; i < filterDatas.Length; i++)
            {
                keys.Add(filterDatas[i].name_filter);
            }
            Singleton<StopWordFilter>.Instance.Init(keys);
        }
        else
        {
            Logger.Debug("filterDatas is null");
        }
    }
}
