/*
 * Spawns the shared explosion effect at one of six missile transforms, one method per missile.
 * Each method does nothing when its transform or the effect prefab is unassigned. Every spawned
 * effect goes under the effects layer at the missile's world position and gets a three-second
 * delay on its AutoDestroy component.
 */
using UnityEngine;

public class StoreyBossMissile : MonoBehaviour {

    [SerializeField]
    private GameObject missileExplosionFx;
    [SerializeField]
    private Transform missile1;
    [SerializeField]
    private Transform missile2;
    [SerializeField]
    private Transform missile3;
    [SerializeField]
    private Transform missile4;
    [SerializeField]
    private Transform missile5;
    [SerializeField]
    private Transform missile6;    
//----------------------------------------------------------------------------
    public void MissileExplode1() {
        if (missile1 != null && missileExplosionFx != null) {
            GameObject go = Utils.Instantiate(missileExplosionFx, LayerDefine.Instance.Effects, false);
            // The position is set after creation, so the effect appears where this missile is at
            // the moment of the call.
            go.transform.position = missile1.position;
            // AutoDestroy on the spawned copy is given a three-second delay.
            Utils.SafeGetComponent<AutoDestroy>(go).delayTime = 3.0f;
        }
    }

    /// <summary>
    /// Same steps as MissileExplode1, for the second missile transform.
    /// </summary>
    public void MissileExplode2() {
        if (missile2 != null && missileExplosionFx != null) {
            GameObject go = Utils.Instantiate(missileExplosionFx, LayerDefine.Instance.Effects, false);
            go.transform.position = missile2.position;
            Utils.SafeGetComponent<AutoDestroy>(go).delayTime = 3.0f;
        }
    }

    /// <summary>
    /// Same steps as MissileExplode1, for the third missile transform.
    /// </summary>
    public void MissileExplode3() {
        if (missile3 != null && missileExplosionFx != null) {
            GameObject go = Utils.Instantiate(missileExplosionFx, LayerDefine.Instance.Effects, false);
            go.transform.position = missile3.position;
            Utils.SafeGetComponent<AutoDestroy>(go).delayTime = 3.0f;
        }
    }

    /// <summary>
    /// Same steps as MissileExplode1, for the fourth missile transform.
    /// </summary>
    public void MissileExplode4() {
        if (missile4 != null && missileExplosionFx != null) {
            GameObject go = Utils.Instantiate(missileExplosionFx, LayerDefine.Instance.Effects, false);
            go.transform.position = missile4.position;
            Utils.SafeGetComponent<AutoDestroy>(go).delayTime = 3.0f;
        }
    }

    /// <summary>
    /// Same steps as MissileExplode1, for the fifth missile transform.
    /// </summary>
    public void MissileExplode5() {
        if (missile5 != null && missileExplosionFx != null) {
            GameObject go = Utils.Instantiate(missileExplosionFx, LayerDefine.Instance.Effects, false);
            go.transform.position = missile5.position;
            Utils.SafeGetComponent<AutoDestroy>(go).delayTime = 3.0f;
        }
    }

    /// <summary>
    /// Same steps as MissileExplode1, for the sixth missile transform.
    /// </summary>
    public void MissileExplode6() {
        if(missile6 != null && missileExplosionFx != null) {
            GameObject go = Utils.Instantiate(missileExplosionFx, LayerDefine.Instance.Effects, false);
            go.transform.position = missile6.position;
            Utils.SafeGetComponent<AutoDestroy>(go).delayTime = 3.0f;
        }
    }


}
