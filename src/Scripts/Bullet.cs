/*
 * Moves a projectile each frame along the direction Setup gave it; until Setup runs, the direction
 * is zero and the bullet stays put. When it touches an enemy, pig or monster, it deals its damage
 * to that target and destroys itself.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float damage;
    public float speed;
    private Vector3 direction;

    public void Setup(Vector3 direction, Quaternion rotation)
    {
        this.direction = direction;
        transform.rotation = rotation;
    }

    void Update()
    {
        transform.position += direction * speed * Time.deltaTime;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        //trung ke dich thi tru mau
        EnemyFollowPlayer enemy = collision.GetComponent<EnemyFollowPlayer>();
        PigGreenScript pig = collision.GetComponent<PigGreenScript>();
        MonsterController monster = collision.GetComponent<MonsterController>();
        if (enemy)
        {
            enemy.TakeDamage(damage);
        }
        else if (pig)
        {
            pig.TakeDamage(damage);
        }
        else if (monster)
        {
            monster.TakeDamage(damage);
        }
        else
        {
            // A contact with anything else leaves the bullet flying, so only a hit on one of the
            // three scripts uses it up.
            return;
        }
        Destroy(gameObject);
    }
}
