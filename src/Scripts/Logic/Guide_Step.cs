/*
 * A world marker that measures the player's distance each frame while a flying guide is active.
 * Within effectDist it loads a guide effect and draws a red line from the marker to the player.
 * Within triggerDist it fires its guide step, turns the line green and recycles the effect shortly
 * after. The effected and _triggered flags make each stage run at most once for each component.
 */
using UnityEngine;

public class GuideStep : MonoBehaviour
{
    public int stepId;
    public float triggerDist;
    public float effectDist;

    private ConfigGuideData _config;

    private bool _triggered;

    private Transform _cachedTr;

    private bool effected;
    GameObject eff;

    LineRenderer line;
    int lengthOfLineRenderer = 5;
    Color startCol = Color.red;
    Color endCol = Color.green;


    private void Awake()
    {
        _cachedTr = transform;

        // The config is looked up once, in Awake, from the stepId set in the Inspector, so a later
        // change to stepId does not reload it.
        _config = ConfigGuideDataMgr.Get(stepId);
    }

    private void Update()
    {
        if (Player.Instance == null || stepId == 0) return;

        if (!GuideWindow.IsFlyingGuide) return;

        float dis = (Player.Instance.cachedTr.position - _cachedTr.position).magnitude;
        if (effectDist > 0)
        {
            if (!effected)
            {
                if (dis <= effectDist)
                {
                    // The flag is set before the asynchronous load, so later frames do not start a
                    // second load while one is pending; the line is drawn only after the callback
                    // assigns eff.
                    effected = true;
                    Singleton<AssetMgr>.Instance.LoadEffect("guideeff", (prefab) =>
                    {
                        GameObject go = ObjectPool.Spawn(prefab, this.transform);
                        eff = go;
                        eff.transform.localPosition = Vector3.zero;

                        line = eff.transform.GetChild(0).gameObject.GetComponent<LineRenderer>();
                        line.widthMultiplier = 4f;
                        line.positionCount = lengthOfLineRenderer;
                        float alpha = 1.0f;
                        Gradient gradient = new Gradient();
                        gradient.SetKeys(
                            new GradientColorKey[] { new GradientColorKey(startCol, 0.0f), new GradientColorKey(startCol, 1.0f) },
                            new GradientAlphaKey[] { new GradientAlphaKey(alpha, 0.0f), new GradientAlphaKey(alpha, 1.0f) }
                        );
                        line.colorGradient = gradient;
                        // sharedMaterial is edited, so the tint applies to every renderer that
                        // uses that material.
                        eff.transform.GetChild(1).gameObject.GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor", startCol);
                    }, false);
                }
            }
            else
            {
                if (eff != null)
                {
                    Vector3 start = this._cachedTr.position;
                    Vector3 end = Player.Instance.cachedTr.position;
                    line.SetPosition(0, start + new Vector3(0f, 0.1f, 0f));
                    // With 5 points, indices 1 to 4 get Lerp fractions 0.2, 0.4, 0.6 and 0.8, and
                    // then index 4 is overwritten by the end. From (0,0,0) to (10,0,0) the points
                    // sit at x 0, 2, 4, 6 and 10, all lifted 0.1 on y.
                    for (int i = 1; i < lengthOfLineRenderer; i++)
                    {
                        line.SetPosition(i, Vector3.Lerp(start, end, ((float)i) / ((float)this.lengthOfLineRenderer)) + new Vector3(0f, 0.1f, 0f));
                    }
                    this.line.SetPosition(this.lengthOfLineRenderer - 1, end + new Vector3(0f, 0.1f, 0f));
                }
            }
        }


        // 触发时，跳转至相应步骤处理
        if (!_triggered && dis <= triggerDist)
        {
            _triggered = true;

            GuideWindow.CurrentNewbieGuideId = stepId;

            SingletonWindow<GuideWindow>.Instance.DoFlyingGuide(_config);
            if (eff != null)
            {
                float alpha = 1.0f;
                Gradient gradient = new Gradient();
                gradient.SetKeys(new GradientColorKey[] { new GradientColorKey(endCol, 0.0f), new GradientColorKey(endCol, 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(alpha, 0.0f), new GradientAlphaKey(alpha, 1.0f) });
                line.colorGradient = gradient;
                eff.transform.GetChild(1).gameObject.GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor", endCol);
                // DestroyEff runs 0.1 s later and clears eff and line, which also stops the
                // per-frame line updates.
                this.Invoke("DestroyEff", 0.1f);
            }
        }
    }

    void DestroyEff()
    {
        if (eff != null)
        {
            ObjectPool.Recycle(eff);
            eff = null;
            line = null;
        }
    }
}
