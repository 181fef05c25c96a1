/*
 * Tracks the current run scene and switches between scenes. Setting type finds the SceneController
 * for that type (in task mode, by the dungeon's scene id), hides the old scene and begins the new
 * one. PushArgs and PopArgs keep a stack of scene, player position and speed, so a bonus or boss
 * detour returns the player to where it left off. IsSideMove checks a lane change by raycasting
 * for floor and scanning active obstacles.
 */
using UnityEngine;
using System.Collections.Generic;

// 当前跑酷场景(地形/彩虹/Boss)与车道
public class SceneHelper : Singleton<SceneHelper>
{
    struct Args
    {
        public SceneController scene;
        public Vector3 position;
        public float speed;
    }

    public const int FloorLayer = 8;

    public float trackWidth = 3f;
    /// <summary>
    /// Layer mask for the floor raycast: bit 8 set, value 256.
    /// </summary>
    public int floorLayer = 1 << FloorLayer;

    SceneController m_scene;
    Stack<Args> m_args = new Stack<Args>();

    public SceneController scene { get { return m_scene; } }
    public bool bossType { get { return type == SceneController.Types.Boss; } }
    public bool rainbowType { get { return type == SceneController.Types.Rainbow; } }

    public SceneController.Types type
    {
        get { return m_scene != null ? m_scene.type : SceneController.Types.Terrain; }
        set
        {
            int id = 0;
            var mgr = Module<KupaoModeMgr>.Instance;
            if (mgr != null && mgr.taskMode)
            {
                id = mgr.To<KupaoModeTask>().dungeonData.GetSceneByType(value);
            }
            SceneController sc = SceneController.Find(value, id);
            // Setting the first scene, when none is current, empties the return stack; setting the
            // scene that is already current does nothing, so it is not restarted.
            if (m_scene == null)
            {
                m_args.Clear();
            }
            else if (m_scene == sc)
            {
                return;
            }
            else
            {
                m_scene.Show(false);
            }
            m_scene = sc;
            if (sc != null) sc.Begin();
        }
    }

    // 进入奖励/Boss场景前记下所在场景与位置, 离开时回到原处
    public void PushArgs()
    {
        Args a = new Args();
        a.scene = m_scene;
        if (Player.Instance != null)
        {
            a.position = Player.Instance.cachedTr.position;
            a.speed = Player.Instance.speed;
        }
        m_args.Push(a);
    }

    public void PopArgs()
    {
        if (m_args.Count == 0) return;
        Args a = m_args.Pop();
        // Popping only shows and hides scenes without calling Begin, so the earlier scene keeps
        // its laid pieces.
        if (a.scene != m_scene)
        {
            if (m_scene != null) m_scene.Show(false);
            m_scene = a.scene;
            if (m_scene != null) m_scene.Show(true);
        }
        if (Player.Instance != null)
        {
            Player.Instance.cachedTr.position = a.position;
            Player.Instance.speed = a.speed;
        }
    }

    // 能否移到车道 track: 该车道要有地面, 且身旁没有挡路的障碍
    public bool IsSideMove(int track, Vector3 origin, float forward)
    {
        // The probe sits at the lane's x centre, 1 above origin and forward ahead; for example,
        // track -1 with width 3 probes x = -3.
        Vector3 p = new Vector3(track * trackWidth, origin.y + 1f, origin.z + forward);
        RaycastHit hit;
        if (!Physics.Raycast(p, Vector3.down, out hit, 100f, floorLayer)) return false;

        bool blocked = false;
        if (LayerDefine.Instance != null)
        {
            LayerDefine.Instance.LoopItems(item =>
            {
                if (item.data == null || item.type != ItemDef.Types.Obstacle || item.isMonster || !item.gameObject.activeInHierarchy) return false;
                Bounds b = item.bounds;
                // An obstacle blocks when its centre rounds to this lane, its z span covers the
                // probe and its top is above origin.y; for example, a centre x of 2.8 / 3 rounds
                // to lane 1.
                blocked = Mathf.RoundToInt(b.center.x / trackWidth) == track
                    && b.min.z <= p.z && b.max.z >= p.z && b.max.y > origin.y;
                return blocked;
            });
        }
        return !blocked;
    }
}
