/*
 * Each LateUpdate, after Update has moved the player, puts the camera over the tagged Player's x
 * and y at the camera's own depth, adding the Shake offset until its end time.
 */
using UnityEngine;

public class CameraFollowOffline : MonoBehaviour
{
    private Transform player;
    private Vector3 shakeOffset;
    private float shakeEnd;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void LateUpdate()
    {
        if (Time.time >= shakeEnd)
        {
            shakeOffset = Vector3.zero;
        }
        transform.position = new Vector3(player.position.x, player.position.y, transform.position.z) + shakeOffset;
    }

    public void Shake(Vector3 direction, float magnitude, float duration)
    {
        shakeOffset = direction * magnitude;
        shakeEnd = Time.time + duration;
    }
}
