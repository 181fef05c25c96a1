/*
 * Owns one laid track piece. The constructor spawns the piece from the object pool at a start
 * position, re-enables its built-in items, and asks the piece for the map objects of its index.
 * The piece reports entering and leaving through its owner back to the SceneController. Recycle
 * undoes the spawn in reverse order: first the map objects and their items, then the built-in
 * items are dropped from LayerDefine, and last the piece returns to the pool.
 */
using UnityEngine;

// 铺好的一块跑道: 块本身(对象池) 与其上按配置生成的地图物件
public class PieceController
{
    SceneController m_owner;
    Piece m_piece;
    Piece.MapObjectParms m_objects;

    public ConfigPieceData data { get { return m_piece.data; } }
    public Piece piece { get { return m_piece; } }

    public PieceController(SceneController owner, ConfigPieceData data, GameObject prefab, Vector3 start, int index, bool tail)
    {
        m_owner = owner;
        m_piece = ObjectPool.Spawn(prefab, owner.transform, true).GetComponent<Piece>();
        m_piece.data = data;
        m_piece.owner = this;
        m_piece.type = tail ? Piece.Types.Tail : Piece.Types.Head;
        m_piece.startPos = start;
        foreach (Item item in m_piece.GetComponentsInChildren<Item>(true))
        {
            // Integrated items come with the prefab; any left inactive are turned back on before
            // OnSpawn.
            if (item.isIntegrated) item.gameObject.SetActive(true);
        }
        m_piece.OnSpawn();
        m_objects = m_piece.GetMapObject(index);
    }

    public bool Contains(Vector3 pos)
    {
        // Half-open range on z: a position exactly at endPos belongs to the next piece.
        return pos.z >= m_piece.startPos.z && pos.z < m_piece.endPos.z;
    }

    public void OnPieceEnter(Piece piece)
    {
        m_owner.OnPieceEnter(this);
    }

    public void OnPieceLeave(Piece piece)
    {
        m_owner.OnPieceLeave(this);
    }

    public void Show(bool show)
    {
        if (m_objects != null && m_objects.gameObject != null) m_objects.gameObject.SetActive(show);
    }

    public void Recycle()
    {
        if (m_objects != null)
        {
            if (m_objects.gameObject != null)
            {
                foreach (Item item in m_objects.gameObject.GetComponentsInChildren<Item>(true))
                {
                    item.Remove();
                }
            }
            m_objects.Destroy();
            m_objects = null;
        }
        foreach (Item item in m_piece.GetComponentsInChildren<Item>(true))
        {
            if (item.isIntegrated) LayerDefine.Instance.RemoveItemFromManager(item);
        }
        m_piece.OnDespawn();
        m_piece.owner = null;
        ObjectPool.Recycle(m_piece.gameObject);
    }
}
