// 地形场景 (无尽跑道/关卡地图)
public class TerrainController : SceneController
{
    public static TerrainController Instance;

    protected override void Awake()
    {
        base.Awake();
        type = Types.Terrain;
        Instance = this;
    }

    public override void Begin()
    {
        // Reassigned on Begin so Instance follows the terrain scene that started most recently.
        Instance = this;
        base.Begin();
    }
}
