/*
 * Awake publishes this instance and its ID through the static Instance.
 */
using UnityEngine;

public class PlayerInfo : MonoBehaviour
{
    public static PlayerInfo Instance;
    public int ID;

    void Awake()
    {
        Instance = this;
    }
}
