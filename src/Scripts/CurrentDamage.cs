/*
 * Asset-menu data object holding damage, attack speed, thrust, sprite and slash prefab.
 */
using UnityEngine;

[CreateAssetMenu]

public class CurrentDamage : ScriptableObject
{
    public int damage;
    public float attackspeed;
    public float thrust;
    public Sprite mySprite;
    public GameObject mySlash;
}
