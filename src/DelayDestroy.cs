/*
 * Destroys its GameObject delayTime seconds after Start, two by default.
 */
using UnityEngine;

public class DelayDestroy : MonoBehaviour
{
    public float delayTime = 2.0f;

    void Start()
    {
        GameObject.Destroy(gameObject, delayTime);
    }
}
