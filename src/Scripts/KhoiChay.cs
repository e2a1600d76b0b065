/*
 * Holds only a static bool that any code can read or set.
 */
using UnityEngine;

public class KhoiChay : MonoBehaviour
{
    public static bool CheckWinOrLose;
}
