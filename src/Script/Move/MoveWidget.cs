using UnityEngine;

//移动组件用于移动ui和object



public class MoveWidget : MonoBehaviour
{
    public Vector3 startPos; //起始相对位置
    public Vector3 endPos; //结束相对位置
}
