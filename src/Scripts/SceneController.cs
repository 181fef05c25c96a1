/*
 * Lays a stretch of track piece by piece along z, starting at this node's position. Begin clears
 * the old pieces and lays new ones until the last piece ends viewDistance past the start. Each
 * time the player enters a piece, far pieces behind it are recycled and more are laid ahead.
 * Pieces are appended in the AssetMgr load callback, so each one starts at the previous one's end.
 */
using UnityEngine;
using System.Collections.Generic;

// 一段跑道: 从本节点位置起按 pieces 逐块铺设, 玩家进入一块时补足前方、回收身后
public class SceneController : MonoBehaviour
{
    public enum Types
    {
        Terrain,
        Rainbow,
        Boss,
    }

    static readonly List<SceneController> s_all = new List<SceneController>();

    public Types type;
    public int id;                      // 场景id (关卡的 GetSceneByType)
    public int[] pieces;                // ConfigPieceData id: [0] 起始块, 之后随机取其余
    public int length;                  // 块数, 0 为无尽; 最后一块是终点
    public float viewDistance = 200f;   // 前方保持铺好的距离

    List<PieceController> m_pieces = new List<PieceController>();
    int m_count;

    protected virtual void Awake()
    {
        s_all.Add(this);
    }

    protected virtual void OnDestroy()
    {
        s_all.Remove(this);
    }

    public static SceneController Find(Types type, int id)
    {
        SceneController found = null;
        for (int i = 0; i < s_all.Count; ++i)
        {
            if (s_all[i] == null || s_all[i].type != type) continue;
            if (s_all[i].id == id) return s_all[i];
            // If no controller of the type has the id, the first one of that type is returned; the
            // result is null only when no controller of the type exists.
            if (found == null) found = s_all[i];
        }
        return found;
    }

    public virtual void Begin()
    {
        Clear();
        Show(true);
        LayAhead(transform.position.z);
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);
        for (int i = 0; i < m_pieces.Count; ++i)
        {
            m_pieces[i].Show(show);
        }
    }

    public void Clear()
    {
        for (int i = 0; i < m_pieces.Count; ++i)
        {
            m_pieces[i].Recycle();
        }
        m_pieces.Clear();
        m_count = 0;
    }

    public PieceController FindByPos(Vector3 pos)
    {
        for (int i = 0; i < m_pieces.Count; ++i)
        {
            if (m_pieces[i].Contains(pos)) return m_pieces[i];
        }
        return null;
    }

    void LayAhead(float z)
    {
        while (pieces != null && pieces.Length > 0 && (length <= 0 || m_count < length)
            && (m_pieces.Count == 0 || m_pieces[m_pieces.Count - 1].piece.endPos.z < z + viewDistance))
        {
            int n = m_pieces.Count;
            Lay();
            // If Lay added nothing (a missing config, or a load callback that has not run yet),
            // stop instead of looping forever.
            if (m_pieces.Count == n) break;
        }
    }

    void Lay()
    {
        int index = m_count++;
        // Index 0 always uses pieces[0], and later indexes pick at random from pieces[1..], since
        // Random.Range excludes its top. For example, pieces {10,11,12} gives 10, then 11 or 12
        // each time.
        int pid = index == 0 || pieces.Length == 1 ? pieces[0] : pieces[Random.Range(1, pieces.Length)];
        ConfigPieceData data = ConfigPieceDataMgr.Get(pid);
        if (data == null)
        {
            Logger.Error("Piece config {0} not found", pid);
            return;
        }
        Singleton<AssetMgr>.Instance.LoadMap(data.model, prefab =>
        {
            Vector3 start = m_pieces.Count > 0 ? m_pieces[m_pieces.Count - 1].piece.endPos : transform.position;
            // Only the last piece is a tail, and only when length is set; with length 0 the track
            // never ends.
            m_pieces.Add(new PieceController(this, data, prefab, start, index, length > 0 && index == length - 1));
        });
    }

    public void OnPieceEnter(PieceController pc)
    {
        // Stops at the entered piece, so that piece and every piece after it stay even if marked
        // far.
        while (m_pieces.Count > 0 && m_pieces[0] != pc && m_pieces[0].piece.isFar)
        {
            m_pieces[0].Recycle();
            m_pieces.RemoveAt(0);
        }
        LayAhead(pc.piece.startPos.z);
    }

    // 进入终点块: 回到地形场景
    public void OnPieceLeave(PieceController pc)
    {
        if (type != Types.Terrain && Module<KupaoModeMgr>.Instance != null)
        {
            Module<KupaoModeMgr>.Instance.KupaoMode.transmit = IKupaoMode.TransmitTypes.Terrain;
        }
    }
}
