/*
 * Start hides this object and its children, then Invoke turns them back on after delayTime
 * seconds.
 */
using UnityEngine;

public class Delay : MonoBehaviour
{
    public float delayTime = 1.0f; 
    
	void Start ()
    {
        this.gameObject.SetActiveRecursively(false);
        Invoke("DelayFunc", delayTime);
	}
	

    void DelayFunc()
    {
        this.gameObject.SetActiveRecursively(true);
    }
}
