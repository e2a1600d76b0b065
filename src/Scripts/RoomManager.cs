/*
 * Awake publishes this instance through the static Instance, its only state.
 */
using UnityEngine;

public class RoomManager : MonoBehaviour
{
    public static RoomManager Instance;

    void Awake()
    {
        Instance = this;
    }
}
