/*
 * Defines a MonoBehaviour whose only member, Attack, has an empty body.
 */
using UnityEngine;

public class BossGeckoSound : MonoBehaviour
{
    void Attack()
    {
    }
}
