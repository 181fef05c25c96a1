// Stand-in for Unity Standard Assets' Blur image effect (UnityStandardAssets.ImageEffects): switched on and off, blurs nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
    }
}
