/*
 * Chases and damages players in a networked 2D scene. Each frame it resets its three candidate
 * targets, looks each one up by a fixed PhotonView ID and measures the distance to any that exist.
 * It then runs toward the nearest one if that distance is within lineOfSite. TakeDamage lowers HP,
 * updates the health bar and, at zero, spawns an explosion and deactivates the monster. Trigger
 * and collision contacts with objects tagged Player deal 20 damage through their Controller.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;

public class MonsterController : MonoBehaviour
{
    private PhotonView PV1;
    private PhotonView PV2;
    private PhotonView PV3;
    private int count;
    private string id;
    public float speed;

    private Transform cungthu;
    private Transform phapsu;
    private Transform player1;
    private Transform player2;
    private Transform player3;

    float distance1, distance2, distance3;
    float distanceFromCungThu;
    public float lineOfSite;
    public Animator anim;
    public Image fill;
    public const float maxHealth = 50;
    float currentHP;
    public bool isFlipped = false;

    public GameObject explodePref;

    //damage
    private float damage = 20;

    void Start()
    {
        // HP starts full at 50.
        currentHP = maxHealth;
        Debug.Log("count player: " + PhotonNetwork.CurrentRoom.PlayerCount);
        count = PhotonNetwork.CurrentRoom.PlayerCount;
    }

    void Update()
    {
        // The reset must come before the lookups: a player that is not found keeps the monster's
        // own transform and a distance of exactly lineOfSite, which RunToPlayer never treats as in
        // range.
        player1 = player2 = player3 = gameObject.transform;
        distance1 = distance2 = distance3 = lineOfSite;
        CheckPlayer();
    }

    private void CheckPlayer()
    {
        PV1 = PhotonView.Find(1004);
        if (PV1 != null)
        {
            player1 = PV1.gameObject.transform;
            distance1 = Vector2.Distance(player1.position, transform.position);
        }

        PV2 = PhotonView.Find(2004);
        if (PV2 != null)
        {
            player2 = PV2.gameObject.transform;
            distance2 = Vector2.Distance(player2.position, transform.position);
        }

        PV3 = PhotonView.Find(3004);
        if (PV3 != null)
        {
            player3 = PV3.gameObject.transform;
            distance3 = Vector2.Distance(player3.position, transform.position);
        }

        //distance from player
        if (distance1 < distance2 && distance1 < distance3)
        {
            RunToPlayer(distance1, player1);
        } else
        {
            if(distance2 < distance1 && distance2 < distance3)
            {
                RunToPlayer(distance2, player2);
            } else
            {
                RunToPlayer(distance3, player3);
            }
        }

    }

    void RunToPlayer(float distance, Transform player)
    {
        // The comparison is strict, so a target exactly at lineOfSite does not trigger a chase.
        if (distance < lineOfSite)
        {
            anim.SetBool("run", true);
            // MoveTowards moves at most speed times deltaTime per frame and never overshoots the
            // player's position.
            transform.position = Vector2.MoveTowards(transform.position, player.position, speed * Time.deltaTime);
        }
        else
        {
            anim.SetBool("run", false);
        }
    }

    /// <summary>
    /// In the editor, shows the chase radius while the monster is selected.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, lineOfSite);
    }

    public virtual void TakeDamage(float damage)
    {
        currentHP -= damage;
        //thanh mau
        fill.fillAmount = currentHP / maxHealth;
        anim.SetTrigger("hit");
        if (currentHP <= 0)
        {
            // The explosion is spawned at the current position before the monster is deactivated,
            // and it is removed after 0.35 seconds.
            var explode = Instantiate(explodePref, transform.position, Quaternion.identity);
            gameObject.SetActive(false);
            Debug.Log("Enemy chet");
            Destroy(explode, 0.35f);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            //tim thanh phan Controller
            Controller player = collision.GetComponent<Controller>();
            if (player)
            {
                // Deals the fixed 20 damage; Player-tagged objects without a Controller take none.
                player.TakeDamage(damage);
                Debug.Log("player take damage");
            }
        }
    }
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            //tim thanh phan Controller
            Controller player = other.gameObject.GetComponent<Controller>();
            if (player)
            {
                // Solid collisions deal the same damage as trigger contacts.
                player.TakeDamage(damage);
            }
        }
    }
}
