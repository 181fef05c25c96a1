/*
 * Plain piece row, which ConfigPieceDataMgr caches by id.
 */
using UnityEngine;

/// <summary>  
/// 配置文件：碎片data
/// </summary>  
public class ConfigPieceData : ConfigBase
{
    public int id;
    public int group;
    public int[] scheme;
    public string model;
    public string skybox;
}
