/*
 * Moves the target vertically with this object, keeping their local Y gap and the target's
 * starting X and Z fixed.
 */
using UnityEngine;

public class MapFixBg : MonoBehaviour {

    public Transform target;
    float myposY;
    float targetposY;
    float DistanceY;
    float targetposX;
    float targetposZ;

    // Use this for initialization

    void Awake()
    {
        myposY = transform.localPosition.y;
        targetposY = target.localPosition.y;
        DistanceY = myposY - targetposY;
        targetposX = target.localPosition.x;
        targetposZ = target.localPosition.z;
    }
        // Update is called once per frame
        void Update () {
        // With this object at y 5 and the target at 2, the gap is 3, so this object at 8 puts the
        // target at 5.
        target.localPosition = new Vector3(targetposX, transform.localPosition.y- DistanceY, targetposZ);
	}
}
