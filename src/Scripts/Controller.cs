/*
 * Drives the player each frame in a fixed order: keyboard and mouse input, Rigidbody2D movement,
 * the health bar, aiming a gun or sword at the cursor, firing bullets or sword slashes, then three
 * skills on keys 1 to 3. Shots and slashes share one timer gated by MyCurrentDamage.attackspeed.
 * Slashes also take their damage from that object, which the speed and damage skills overwrite and
 * later restore. The two buff skills unlock only once their boss object is inactive, and enemies
 * hurt the player through TakeDamage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Controller : MonoBehaviour
{

    private float xInput;
    private float yInput;
    private float speed = 0.5f;

    private Vector3 mousePos;
    private Vector3 mouseVector;
    private bool mouseLeft;
    private bool canShoot;

    public Transform gunSprite;
    public Transform gunTip;
    public Transform swordSprite;
    public SpriteRenderer gunRend;

    public bool hasRangeWeapon;

    private CameraFollowOffline Cam;

    public Animator anim;
    int playerSortingOrder = 20;


    /// <summary>
    /// Time of the last shot or slash; Shooting and Attack allow a new one only once lastShot plus
    /// MyCurrentDamage.attackspeed has passed, e.g. a shot at 10.0 with speed 0.4 blocks until
    /// after 10.4.
    /// </summary>
    float lastShot;
    float timeBetweenShots;
    public GameObject bulletPrefab;
    public GameObject slashPrefab;

    public GameObject DeadUI;

    public static Controller instance;

    /// <summary>
    /// When true, mouseVector holds the cursor's world position instead of a unit direction from
    /// the player.
    /// </summary>
    public bool tomosue;


    public Rigidbody2D rg;

    public bool right;
    public Transform hand;
    public SpriteRenderer swordRend;
    public Animator _swAnim;
    public bool swing;

    [Header("Sounds")]
    public AudioSource _as;
    public AudioClip _acslash, _acpowerup, _achit;
    public CurrentDamage MyCurrentDamage;


    //PlayerStats

    //Health Point
    const float HP = 100;
    public float currentHP;
    public Image healthBar;
    

    public GameObject thongBaoThuaUI;


    //Skill Plus
    [Header("Health Skill")]
    public GameObject Skill_HP_Plus;
    public Image HpPlusCD;
    bool isSkillHpPlus = true;
    bool isUsedHpPlus = true;
    public GameObject Boss_Zombie;



    [Header("Spped Attack Skill")]
    public GameObject Atk_Spd_Plus;
    //CD = Cooldown skill Atk speed
    public Image AtkSpdCD;
    bool isUsedAtkSpdPlus = true;
    public GameObject Boss_Veget;
    bool isSkillAtkSpdPlus = false;
    public const float timeToUse = 2f;
    float useTime = timeToUse;
    public Image StaminaHealthBar;

    [Header("Damage Attack Skill")]
    public GameObject Atk_Plus;
    public Image AtkCD;
    bool isUsedAtkPlus = true;
    public GameObject Boss_Fire;
    bool isSkillAtkPlus = false;
    public const float timeToUse2 = 1f;
    float useTime2 = 3f;
    public Image StaminaDamageBar;

    void Awake()
    {
        instance = this;
    }


    // Start is called before the first frame update
    void Start()
    {
        //health
        MyCurrentDamage.damage = 5;
        // Base attack interval in seconds; the speed skill sets 0.2 and later restores exactly
        // 0.4, and the damage skill restores 5, so these values must stay in step.
        MyCurrentDamage.attackspeed = 0.4f;
        currentHP = HP;

        GetMouseInput();
        // Shooting and Change call Cam.Shake, so a CameraFollowOffline must exist in the scene.
        Cam = FindObjectOfType<CameraFollowOffline>();
    }

    // Update is called once per frame
    void Update()
    {
        GetInput();
        Movement();

        currentHealthUI();

        if (hasRangeWeapon)
        {
            AnimationForRange();
        }
        else
        {
            AnimationForMeele();
        }

        if (hasRangeWeapon)
        {
            Shooting();
        }
        else
        {
            Attack();
        }

        // Clears any velocity the physics engine has built up whenever at least one axis is idle,
        // e.g. pure right input (1, 0) also clears it; MovePosition steps are not affected.
        if (xInput == 0 || yInput == 0)
        {
            rg.velocity = new Vector2(0, 0);
            rg.angularVelocity = 0;
        }

        //SKill Hp
        if (isSkillHpPlus == true)
        {
            UseSkillHpPlus();
        }

        checkSkillAtkSpdPlusAppear();
        if(isSkillAtkSpdPlus == true)
        {
            UseSkillAtkSpdPlus();
        }

        checkSkillAtkPlusAppear();
        if (isSkillAtkPlus == true)
        {
            UseSkillAtkPlus();
        }
    }

    private void GetInput()
    {
        xInput = Input.GetAxisRaw("Horizontal");
        yInput = Input.GetAxisRaw("Vertical");
        if (xInput != 0)
        {
            anim.SetBool("walking", true);
        }
        else
        {
            anim.SetBool("walking", false);
        }

        if (xInput != 0 || yInput != 0)
        {
            anim.SetBool("walking", true);
        }
        else
        {
            anim.SetBool("walking", false);
        }
        GetMouseInput();
    }

    private void GetMouseInput()
    {
        // Converts the cursor to world space and puts it on the player's z so the difference below
        // stays in the 2D plane.
        mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = transform.position.z;
        if (tomosue)
        {
            mouseVector = mousePos;
            mouseLeft = Input.GetMouseButton(0);
        }
        else
        {
            mouseVector = (mousePos - transform.position).normalized;
            mouseLeft = Input.GetMouseButton(0);
        }

    }
    private void Movement()
    {
        // Normalizing keeps diagonal input, e.g. (1, 1), at the same step length as straight
        // input.
        rg.MovePosition(rg.position + new Vector2(xInput, yInput).normalized * speed * Time.fixedDeltaTime);
    }

    private void AnimationForRange()  //anim for gun
    {
        // Angle measured clockwise from straight up: cursor above gives 0, right 90, below 180 and
        // left -90.
        float angle = -1 * Mathf.Atan2(mouseVector.y, mouseVector.x) * Mathf.Rad2Deg;
        angle += 90;

        gunSprite.rotation = Quaternion.AngleAxis(angle, Vector3.back);

        // Draws the gun one sorting layer above the player whenever the angle is positive.
        if (angle > 0)
        {
            gunRend.sortingOrder = playerSortingOrder + 1;
        }

        // Angles below 1 or above 180 mean the cursor is on the player's left, so the mirrored
        // rotation is used; any other angle resets to identity.
        if (angle < +1 || angle > 180)
        {
            transform.rotation = new Quaternion(0, 180, 0, 0);    //invert
        }
        else if (angle > 0 || angle < 179)
        {
            transform.rotation = Quaternion.identity;    //return to normal
        }
    }

    private void AnimationForMeele()
    {
        float angle = -1 * Mathf.Atan2(mouseVector.y, mouseVector.x) * Mathf.Rad2Deg;

        // Same side split as the gun, tested on angle plus 90; the left side also flips the gun
        // sprite and turns the sword angle by +40, the right side by -40.
        if (angle + 90 < 0 || angle + 90 > 180)
        {
            transform.rotation = new Quaternion(0, 180, 0, 0);    // left invert
            right = true;
            gunRend.flipY = true;
            angle += 40;
        }
        else if (angle + 90 > 0 || angle + 90 < 180)
        {
            transform.rotation = Quaternion.identity;    //return to normal
            right = false;
            gunRend.flipY = false;
            angle -= 40;
        }

        swordSprite.rotation = Quaternion.AngleAxis(angle, Vector3.back);

    }

    void Shooting()
    {
        canShoot = lastShot + MyCurrentDamage.attackspeed < Time.time;

        if (mouseLeft == true && canShoot == true)
        {
            Vector3 gunTipPos = gunTip.position;
            Quaternion bulletRot = Quaternion.identity;

            var bullet = Instantiate(bulletPrefab, gunTipPos, bulletRot);
            // The bullet spawns unrotated at the gun tip; its direction comes from mouseVector
            // passed to Setup.
            bullet.GetComponent<Bullet>().Setup(mouseVector, bulletRot);
            lastShot = Time.time;
            Cam.Shake((transform.position - gunTip.position).normalized, 1.5f, 0.05f);
        }

    }

    void Attack()
    {
        canShoot = lastShot + MyCurrentDamage.attackspeed < Time.time;

        if (mouseLeft == true && canShoot == true)
        {
            _as.PlayOneShot(_acslash);
            _swAnim.SetTrigger("att");
            // Each attack flips swing: scale -1 with sorting order +2, then scale 1 with order -2,
            // so every two attacks restore the order; the turn is 50 degrees when right is set and
            // -50 otherwise.
            if (swing == true)
            {
                if (right == true)
                {
                    StartCoroutine(Change(-1, 50));
                    swordRend.sortingOrder = swordRend.sortingOrder + 2;
                    swing = false;
                }
                else
                {
                    StartCoroutine(Change(-1, -50));
                    swordRend.sortingOrder = swordRend.sortingOrder + 2;
                    swing = false;
                }
            }
            else
            {
                if (right == true)
                {
                    StartCoroutine(Change(1, 50));
                    swordRend.sortingOrder = swordRend.sortingOrder - 2;
                    swing = true;
                }
                else
                {
                    StartCoroutine(Change(1, -50));
                    swordRend.sortingOrder = swordRend.sortingOrder - 2;
                    swing = true;
                }
            }
            
            

            lastShot = Time.time;
            
        }
    }

    /// <summary>
    /// Returns a z rotation from the movement axes with x and y swapped in Atan2, so the angle is
    /// measured from up: input (1, 0) gives 90.
    /// </summary>
    Vector3 ChooseArrowDirection()
    {
        float temp = Mathf.Atan2(xInput, yInput) * Mathf.Rad2Deg;
        return new Vector3(0, 0, temp);
    }

    IEnumerator Change(float scaleX, float angle)
    {
        _swAnim.SetTrigger("att");
        //wait for particles to propagate, if there is a delay in the animation
        yield return new WaitForSeconds(.0f);
        swordSprite.localScale = new Vector3(scaleX, 1, 1);

        Vector3 gunTipPos = gunTip.position;
        Quaternion bulletRot = new Quaternion(swordSprite.eulerAngles.x, swordSprite.eulerAngles.y, swordSprite.eulerAngles.z, 0);

        swordSprite.eulerAngles = new Vector3(swordSprite.eulerAngles.x, swordSprite.eulerAngles.y, swordSprite.eulerAngles.z + angle);
        var slash = Instantiate(MyCurrentDamage.mySlash, gunTipPos, swordSprite.rotation);
        // Damage is copied from MyCurrentDamage when the slash spawns, so a slash fired while the
        // damage skill is active carries 20 instead of 5.
        slash.GetComponent<Bullet>().damage = MyCurrentDamage.damage;
        slash.GetComponent<Bullet>().Setup(mouseVector, bulletRot);
        lastShot = Time.time;
        Cam.Shake((transform.position - gunTip.position).normalized, 1.5f, 0.05f);
    }

    public void currentHealthUI()
    {
        healthBar.fillAmount = currentHP / HP;
    }

    public virtual void TakeDamage(float damage)
    {
        Debug.Log("player take damage " + damage);
        _as.PlayOneShot(_achit);
        anim.SetTrigger("hit");
        currentHP -= damage;
        //thanh mau
        healthBar.fillAmount = currentHP / HP;
        // At zero or below, the loss panels are shown and the player object is deactivated, which
        // stops its Update.
        if (currentHP <= 0)
        {
            thongBaoThuaUI.SetActive(true);
            gameObject.SetActive(false);
            DeadUI.SetActive(true);
            Debug.Log("Ban da chet");
        }
    }

    public void UseSkillHpPlus()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1) == true && isUsedHpPlus == true)
        {
            anim.SetTrigger("heal");
            // Healing is not capped at HP, e.g. 95 becomes 105.
            currentHP += 10;
            healthBar.fillAmount = currentHP / HP;
            HpPlusCD.fillAmount = 1f;
            isUsedHpPlus = false;
        }
        if (HpPlusCD.fillAmount > 0)
        {
            // The cooldown shrinks by a fixed amount per frame rather than per second, so going
            // from 1 to 0 takes 100000 frames before the heal is ready again.
            HpPlusCD.fillAmount -= 0.00001f;
        }
        if (HpPlusCD.fillAmount <= 0)
        {
            isUsedHpPlus = true;
        }        
    }


    //SkillAtkSpdPlus
    //Bay ra khi Boss Zombie dead
    public void checkSkillAtkSpdPlusAppear()
    {
        // Checked every frame; once Boss_Zombie is inactive, the icon is shown and the speed skill
        // stays enabled.
        if (Boss_Zombie.activeInHierarchy == false)
        {
            Atk_Spd_Plus.SetActive(true);
            isSkillAtkSpdPlus = true;
        }
    }

    public void UseSkillAtkSpdPlus()
    {
        // Key 2 halves the attack interval from 0.4 to 0.2 seconds and fills both bars.
        if (Input.GetKeyDown(KeyCode.Alpha2) == true && isUsedAtkSpdPlus == true)
        {
            MyCurrentDamage.attackspeed = 0.2f;
            AtkSpdCD.fillAmount = 1f;
            StaminaHealthBar.fillAmount = 1f;
            isUsedAtkSpdPlus = false;
        }
        //Khi Use Time < 0, tra lai gia tri AtkSpeed
        if (useTime <= 0)
        {
            MyCurrentDamage.attackspeed = 0.4f;
        }

        //Cooldown Skill
        if (AtkSpdCD.fillAmount > 0)
        {
            // While the cooldown runs, useTime falls in seconds and the bar shows its share of 2,
            // e.g. 1 second left gives 0.5; once it reaches 0, the branch above restores 0.4.
            useTime -= Time.deltaTime;
            StaminaHealthBar.fillAmount = useTime / timeToUse;
            AtkSpdCD.fillAmount -= 0.0001f;
            Debug.Log(useTime);
        }
        //Reset cooldown
        if (AtkSpdCD.fillAmount <= 0)
        {
            // The cooldown ends after 10000 frames at 0.0001 per frame; the skill is then usable
            // again with a fresh 2-second duration.
            isUsedAtkSpdPlus = true;
            useTime = timeToUse;
        }
    }
    //Skill Attack Damage Plus
    public void checkSkillAtkPlusAppear()
    {
        if (Boss_Fire.activeInHierarchy == false)
        {
            Atk_Plus.SetActive(true);
            isSkillAtkPlus = true;
        }
    }

    public void UseSkillAtkPlus()
    {
        if (Input.GetKeyDown(KeyCode.Alpha3) == true && isUsedAtkPlus == true)
        {
            // Key 3 raises slash damage from 5 to 20 until useTime2 runs out.
            MyCurrentDamage.damage = 20;
            AtkCD.fillAmount = 1f;
            StaminaDamageBar.fillAmount = 1f;
            isUsedAtkPlus = false;
        }
        //Khi Use Time < 0, tra lai gia tri Damage
        if (useTime2 <= 0)
        {
            MyCurrentDamage.damage = 5;
        }

        //Cooldown Skill
        if (AtkCD.fillAmount > 0)
        {
            useTime2 -= Time.deltaTime;
            StaminaDamageBar.fillAmount = useTime2;
            AtkCD.fillAmount -= 0.00001f;
            Debug.Log(useTime2);
        }
        //Reset cooldown
        if (AtkCD.fillAmount <= 0)
        {
            isUsedAtkPlus = true;
            // The first activation counts down from 3 seconds, but each reset starts the next one
            // from timeToUse2, which is 1; the cooldown itself takes 100000 frames.
            useTime2 = timeToUse2;
        }
    }
}
