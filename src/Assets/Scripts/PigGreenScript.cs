/*
 * Enemy that chases the Player-tagged object while it is within lineOfSite, loses health through
 * TakeDamage, and hurts the player's Controller on contact. A trigger contact only deals damage. A
 * solid collision deals damage and then removes this enemy with an explosion effect, the same way
 * reaching zero health does.
 */
using UnityEngine;
using UnityEngine.UI;


public class PigGreenScript : MonoBehaviour
{
    //speed
    public float speed;

    //follow player
    private Transform player;
    /// <summary>
    /// Chase radius in world units, also drawn as a green wire sphere when the object is selected
    /// in the editor.
    /// </summary>
    public float lineOfSite;

    //anim
    public Animator anim;

    //progress bar
    public Image fill;

    //health
    public const float maxHealth = 100;
    float currentHP;
    public bool isFlipped = false;

    public GameObject explodePref;

    //damage
    private float damage = 40;
    public bool isSkill = true;
    
    
    // Start is called before the first frame update
    void Start()
    {
        // An object tagged Player must exist when Start runs; its Transform is cached here and
        // followed every frame.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        currentHP = maxHealth;
    }

    // Update is called once per frame
    void Update()
    {
        //distance from player
        if (Vector2.Distance(player.position, transform.position) < lineOfSite)
        {
            anim.SetBool("run", true);
            transform.position = Vector2.MoveTowards(transform.position, player.position, speed * Time.deltaTime);
        }
        else
        {
            anim.SetBool("run", false);
        }

    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, lineOfSite);
    }

    public virtual void TakeDamage(float damage)
    {
        // With 100 max health, a 40-damage hit leaves 60 and sets the bar to 0.6.
        currentHP -= damage;
        //thanh mau
        fill.fillAmount = currentHP / maxHealth;
        anim.SetTrigger("hit");
        if (currentHP <= 0)
        {
            var explode = Instantiate(explodePref, transform.position, Quaternion.identity);
            // The enemy is deactivated rather than destroyed, and the spawned explosion copy is
            // destroyed 0.35 seconds later.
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
                //take damage
                player.TakeDamage(damage);
                var explode = Instantiate(explodePref, transform.position, Quaternion.identity);
                gameObject.SetActive(false);
                Debug.Log("Enemy chet");
                Destroy(explode, 0.35f);
            }
        }
    }

}
