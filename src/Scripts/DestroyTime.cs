/*
 * Destroys its game object destroyTime seconds after each enable, default three.
 */
using UnityEngine;

public class DestroyTime : MonoBehaviour
{
    public float destroyTime = 3f;
    void OnEnable()
    {
        Destroy(gameObject, destroyTime);
    }
}
