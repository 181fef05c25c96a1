/*
 * Counts delayTime down by unscaled time and destroys its GameObject once it reaches zero.
 */
using UnityEngine;

// 延时销毁 (不受 timeScale 影响)
public class AutoDestroy : MonoBehaviour
{
    public float delayTime;

    void Update()
    {
        delayTime -= Time.unscaledDeltaTime;
        if (delayTime <= 0f)
        {
            Destroy(gameObject);
        }
    }
}
