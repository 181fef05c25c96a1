/*
 * Each frame, including in edit mode, sets this renderer's shared material render queue to the
 * widget's draw-call queue plus rendererOffset. Totals of zero or below are skipped. With runOnce,
 * play mode disables the component after its first update.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIEffectQueue : MonoBehaviour
{
    public UIWidget basewidget;
    public int rendererOffset;
    public bool runOnce = false;
	
	void Update ()
    {
        Renderer rendererBase = GetComponent<Renderer>();

        if (basewidget == null)
            basewidget = GetComponent<UIWidget>();

        if (basewidget != null && basewidget.drawCall != null && rendererBase != null)
        {
            int theRenderQueue = basewidget.drawCall.renderQueue + rendererOffset;

            if (theRenderQueue>0)
                rendererBase.sharedMaterial.renderQueue = theRenderQueue;
        }
        if (runOnce && Application.isPlaying)
            enabled = false;
	}
}
