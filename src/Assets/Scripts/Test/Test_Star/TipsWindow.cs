/*
 * Short toast message. The static Open stores the text on the singleton and opens it. Activation
 * runs Refresh, which sets the label and plays the first TweenAlpha on it, then the second when
 * the first finishes, and closes the window when the second finishes. The label needs at least two
 * TweenAlpha components, and their order on the object decides which plays first.
 */
using UnityEngine;

public class TipsWindow : SingletonWindow<TipsWindow>
{

    private UILabel lb_tip;

    public TipsWindow()
        :base(WindowDef.LayerType.Panel4)
    {
    }

    public override string Bundle
    {
        get
        {
            return "TipsWindow";
        }
    }

    protected override void OnStart()
    {
        base.OnStart();

        lb_tip = Find<UILabel>("AnchorCenter/lb_tip");
    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);

        if (active)
        {
            Refresh();
        }
    }

    private void Refresh()
    {
        lb_tip.text = m_lb_tip;
        lb_tip.gameObject.SetActive(true);
        TweenAlpha[] ta_tip = lb_tip.gameObject.GetComponents<TweenAlpha>();
        ta_tip[0].ResetToBeginning();
        ta_tip[0].PlayForward();
        ta_tip[0].SetOnFinished( () => {
            ta_tip[1].ResetToBeginning();
            ta_tip[1].PlayForward();
            ta_tip[1].SetOnFinished( () => {
                Close();                         
            });
        });
    }

    private string m_lb_tip = string.Empty;
    private float positionY = 0.0f;
    private float positionX = 0.0f;

    public static void Open(string tips, float pX  =0.0f ,float pY = 0.0f)
    {
        Instance.positionY = pY;
        Instance.positionX = pX;
        Instance.m_lb_tip = tips;
        Instance.Open();
    }
}
