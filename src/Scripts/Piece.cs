/*
 * Builds and manages one track segment. It places itself by moving its root so a start or end
 * anchor lands on a given point. Its trigger tells the owning controller when the player reaches
 * the head piece or passes the tail piece, and isFar reports when the player has gone past it.
 * GetMapObject fills a separate container with configured items and counts their pending
 * asynchronous creation through asyncRef. Awake must run first, because it caches the child items
 * that OnSpawn re-initialises on each reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class Piece : MonoBehaviour
{
    public class MapObjectParms
    {
        /// <summary>
        /// Counts Item.Create calls that returned true but whose completion callback has not yet
        /// run; each callback decrements it.
        /// </summary>
        public int asyncRef = 0;
        /// <summary>
        /// Also true when no item was created at all, since the count then never left zero.
        /// </summary>
        public bool asyncDone { get { return asyncRef == 0; } }
        public GameObject gameObject = null;
        public Transform transform = null;

        public MapObjectParms(string name)
        {
            gameObject = new GameObject(name);
            transform = gameObject.transform;
        }

        /// <summary>
        /// A second call finds gameObject already null, so it only clears transform.
        /// </summary>
        public void Destroy()
        {
            if (gameObject != null)
            {
                GameObject.Destroy(gameObject);
                gameObject = null;
            }
            transform = null;
        }
    }

    public enum Types
    {
        None,
        Head,
        Middle,
        Tail,
    }

    public const string PortalName = "Boss_Portal";
    public Transform cachedTr;
    public Transform startTr;
    public Transform endTr;
    Rigidbody m_rigidbody = null;

    ConfigPieceData m_data = null;
    public ConfigPieceData data { get { return m_data; } set { m_data = value; } }
    PieceController m_owner = null;
    public PieceController owner { get { return m_owner; } set { m_owner = value; } }
    Types m_type = Types.None;
    public Types type { get { return m_type; } set { m_type = value; } }

    /// <summary>
    /// The setter moves the root so the start anchor lands on value and the anchor's offset is
    /// kept: with the root at z=10 and startTr at z=0, the offset is 10, and setting z=100 puts the
    /// root at 110 and the anchor at 100.
    /// </summary>
    public Vector3 startPos { 
        get { return startTr.position; } 
        set {
            Vector3 offset = cachedTr.position - startTr.position;
            cachedTr.position = value + offset;
        }
    }

    public Vector3 endPos { 
        get { return endTr.position; } 
        set {
            Vector3 offset = cachedTr.position - endTr.position;
            cachedTr.position = value + offset;
        }
    }

    /// <summary>
    /// Static, so one setting applies to every piece.
    /// </summary>
    public static bool VeryFar = false;
    public bool isFar
    {
        get
        {
            if (Player.Instance == null) return false;
            // The default margin is 10 units. With VeryFar the margin is 1.5 times the piece
            // length: start z=0 and end z=40 give d=60, so the piece is far once the player is
            // past z=100.
            float d = 10;
            if (VeryFar)
            {
                d = (endPos.z - startPos.z) * 1.5f;
            }

            return Player.Instance.cachedTr.position.z > endPos.z + d;
        }
    }

    Item[] m_items = null;

    [SerializeField] TweenPosition[] m_tweenPositions;

    void Awake()
    {
        if (cachedTr == null)
        {
            cachedTr = transform;
        }

        // The kinematic, gravity-free rigidbody is added only when a BoxCollider exists, so
        // physics never moves the piece but collisions still register.
        BoxCollider box = gameObject.GetComponent<BoxCollider>();
        if (box != null)
        {
            m_rigidbody = gameObject.GetComponent<Rigidbody>();
            if (m_rigidbody == null)
            {
                m_rigidbody = gameObject.AddComponent<Rigidbody>();
            }
            m_rigidbody.isKinematic = true;
            m_rigidbody.useGravity = false;
            m_rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
        }

        // Cached once so that OnSpawn can re-initialise the same children each time the piece is
        // reused.
        m_items = GetComponentsInChildren<Item>();
        for (int i = 0; i < m_items.Length; i++)
        {
            m_items[i].isIntegrated = true;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Ignores triggers during a HUD transition, when there is no player, from colliders other
        // than the player's, or when no owner is set.
        if (SingletonWindow<HUDWindow>.Instance.isTransition || Player.Instance == null) return;
        if (other.transform != Player.Instance.cachedTr) return;
        if (m_owner == null) return;

        if (m_type == Types.Head)
        {
            m_owner.OnPieceEnter(this);
        }
        else if (m_type == Types.Tail)
        {
            m_owner.OnPieceLeave(this);
        }
        else if (m_type == Types.Middle)
        {
        }
    }

    /// <summary>
    /// Returns null when the config has no schemes or the chosen scheme has no object data. Outside
    /// task mode the scheme index wraps, so three schemes and schemeIdx 4 select scheme[1].
    /// </summary>
    public MapObjectParms GetMapObject(int schemeIdx)
    {
        if (m_data.scheme.Length <= 0) return null;

        int scheme = 0;

        List<ConfigMapObjectData> mapObjectDataList = null;
        if (Module<KupaoModeMgr>.Instance.taskMode)
        {
            // In task mode schemeIdx is ignored and a random scheme is drawn from the dungeon
            // config instead.
            scheme = m_data.scheme[Utils.Rnd(0, m_data.scheme.Length)];
            mapObjectDataList = ConfigMapObjectDungeonDataMgr.GetMapObjectDataList(m_data.group, scheme);
        }
        else
        {
            scheme = m_data.scheme[schemeIdx % m_data.scheme.Length];
            mapObjectDataList = ConfigMapObjectDataMgr.GetMapObjectDataList(m_data.group, scheme);
        }

        if (mapObjectDataList.Count <= 0) return null;

        string name = string.Format("{0} - [{1}, {2}]", gameObject.name, m_data.group, scheme);
        Logger.Debug("GetMapObject name is '{0}'", name);

        MapObjectParms parms = new MapObjectParms(name);
        parms.transform.parent = LayerDefine.Instance.Items;
        // Only z is offset, by the start anchor's local z, and the offset is added along world z
        // even though the container copies the piece's rotation.
        parms.transform.position = new Vector3(cachedTr.position.x, cachedTr.position.y, cachedTr.position.z + startTr.localPosition.z);
        parms.transform.rotation = cachedTr.rotation;
        parms.transform.localScale = Vector3.one;

        // The total distance is passed to IsActive, so only entries active at the current distance
        // are created.
        float m = Singleton<KupaoData>.Instance.GetTotalDistance();

        // The name begins with the piece's object name, so this tests the name of the piece
        // itself.
        if (name.StartsWith("map_award"))
        {
            // The number of draws scales with the list size, between half and all of the entries,
            // with a lower bound of 4 passed to the second draw.
            int maxCount = Utils.Rnd(mapObjectDataList.Count / 2, mapObjectDataList.Count + 1);
            int count = Utils.Rnd(4, maxCount + 1);

            List<int> indices = new List<int>(mapObjectDataList.Count);
            for (int j = 0; j < mapObjectDataList.Count; j++)
            {
                indices.Add(j);
            }

            // Indices are drawn through RndSequences rather than by direct random indexing.
            Utils.RndSequences<int> rndMgr = new Utils.RndSequences<int>(indices.ToArray());
            for (int j = 0; j < count; j++)
            {
                ConfigMapObjectData data = mapObjectDataList[rndMgr.Gen()];

                 if (data.IsActive(m) && Item.Create(data, parms.transform, delegate(Item item)
                 {
                     parms.asyncRef--;
                 }))
                {
                    // Incremented only when Create returned true, pairing with the decrement in
                    // its callback.
                    parms.asyncRef++;
                }
            }
        }
        else
        {
            for (int j = 0;  j < mapObjectDataList.Count; j++)
            {
                ConfigMapObjectData data = mapObjectDataList[j];

                if (data.IsActive(m) && Item.Create(data, parms.transform, delegate(Item item)
                {
                    parms.asyncRef--;
                }))
                {
                    parms.asyncRef++;
                }
            }
        }

        // The container is returned even when no item was created; callers should check asyncDone
        // before relying on its children.
        return parms;
    }

    /// <summary>
    /// Re-initialises the cached child items and restarts every assigned position tween from its
    /// start; null entries in the tween array are skipped.
    /// </summary>
    public void OnSpawn()
    {
        for (int i = 0; i < m_items.Length; i++)
        {
            m_items[i].Init();
        }

        if (m_tweenPositions != null)
        {
            for (int i = 0; i < m_tweenPositions.Length; i++)
            {
                if (m_tweenPositions[i] != null)
                {
                    m_tweenPositions[i].ResetToBeginning();
                    m_tweenPositions[i].PlayForward();
                }
            }
        }
    }

    public void OnDespawn()
    {
    }
}
