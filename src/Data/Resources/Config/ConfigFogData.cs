/// <summary>
/// A fog configuration row of plain fields with no logic.
/// </summary>
public class ConfigFogData : ConfigBase
{
	/// <summary>
	/// 数据的预留字段
	/// </summary>
	public int id;
	public int[] rgba;
	public int mode;
	public float density;
	public int start;
	public int end;
	public int[] cam_rgba;
}
