/*
 * Shared behaviour for enemy aircraft, with protected helpers for derived classes. Init reads
 * health, damage rate and speed from Config, scaled by per-type multipliers on EnemyBase, and must
 * run before hp, ShotByMissile or updateStatus are used, since they need maxHealth, m_enemyBase
 * and m_player. Each updateStatus call places the separately spawned health bar, fires bullets and
 * deals timed damage to the player while shooting is on, and adds engine smoke as hp falls.
 * Setting hp to zero calls Die; Die and FlyAway end the enemy by disabling this component, after
 * which Die, FlyAway, Hide, Show, Disappear and Appear all return at once.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public EnemyType enemyType;

    public EnemyMode enemymode;

    #region :UnityEditor Var:

    public GameObject[] plane;
    public Pieces[] piece;
    public GameObject healthBar;
    public GameObject bullet;
    public Transform[] firePosition;
    public ParticleSystem explosion;
    public AudioSource explosionSound;
    public AudioSource gunFireSound;
    public GameObject[] enginesWithSmoke;
    public GameObject[] engineSmokes;
    public bool hasHealthBar = true;
    public float healthBarHeight = 60;
    public float shootingInterval = 0.2f;
    public float bulletSpeed = 400;
    public float radius = 30;
    public float speed = 100;
    public float explodeShockDistance = 1000;
    public float explodeShockRate = 5;
    public float focusTime = 2;
    public CannonBall cannonBall;
    public float passThroughAngleOffsetMin = 5;
    public float passThroughAngleOffsetMax = 10;
    public float passThroughHeightMin = 0;
    public float passThroughHeightMax = 800;
    public float passThroughDistance;
    public float passThroughSpeedMin = 100;
    public float passThroughSpeedMax = 200;

    #endregion


    protected EnemyBase m_enemyBase;
    protected Player m_player;
    protected float m_emergeTime;
    protected float m_waitingTime;
    protected float[] m_turnAngles;
    /// <summary>
    /// Each count raises the player damage per tick by damageRiseRatio; Init resets it to zero.
    /// </summary>
    protected int m_turnCount;
    //for passThroughs
    protected float passThroughSpeed;
    private EnemyHealth health;
    private float maxHealth;          //used cal health percentage
    private float m_hp;
    private float damageRate;
    private float damageRiseRatio;
    private int damagedEngines;
    private bool m_focusAtStart;
    private bool bShooting;
    private float attackingStartTime;
    private float lastShootTime = 0;
    /// <summary>
    /// Init overwrites this with 50 / speed, so 0.5 only holds before Init.
    /// </summary>
    private float damageApplyInterval = 0.5f;   //used calEnemydamageValue

    private bool m_attackStarted;
    private bool m_hide;
    private bool m_disappear;
    private bool m_dead;
    private bool m_shootdown;

    public EnemyType type
    {
        get { return enemyType; }
    }


    public bool focusAtStart
    {
        get { return m_focusAtStart; }
        set { m_focusAtStart = value; }
    }

    public bool healthBarVisible
    {
        get { return health != null && health.barVisible; }
        set { if (health != null) health.barVisible = value; }
    }

    public bool attackStarted
    {
        get { return m_attackStarted; }
        set { m_attackStarted = value; }
    }

    public bool hide
    {
        get { return m_hide; }
        set { m_hide = value; }
    }

    public bool disappear
    {
        get { return m_disappear; }
        set { m_disappear = value; }
    }

    public bool dead
    {
        get { return m_dead; }
        set { m_dead = value; }
    }

    public bool shootdown
    {
        get { return m_shootdown; }
        set { m_shootdown = value; }
    }

    void Awake()
    {
        if (hasHealthBar)
        {
            // The bar is a separate object, not a child, so updateStatus moves it each frame and
            // Die, FlyAway and OnDestroy destroy it.
            GameObject newHealthBar = Instantiate(healthBar, transform.position + new Vector3(0, healthBarHeight, 0), transform.rotation) as GameObject;
            health = newHealthBar.GetComponent<EnemyHealth>();

            if (m_hide)
            {
                health.barVisible = false;
            }
        }

        foreach (GameObject smoke in engineSmokes)
        {
            smoke.SetActive(false);
        }

        damagedEngines = 0;
    }


    //外部接口，改变生命状态
    public float hp
    {
        get { return m_hp; }
        set
        {
            // Clamped at zero: with maxHealth 200, setting 150 shows the bar at 0.75, while
            // setting -10 stores 0, shows 0 and calls Die; later sets at zero reach Die again but
            // it returns once disabled.
            m_hp = Mathf.Max(0, value);

            if (health != null)
            {
                health.health = m_hp / maxHealth;
            }

            if (m_hp <= 0)
            {
                Die();
            }
        }
    }

    public void ShotByMissile()
    {
        // Damage is Config's missileDamage times the base's missileDamageFactor, so m_enemyBase
        // must be set by Init.
        hp -= Config.GetInstance().missileDamage * m_enemyBase.missileDamageFactor;
    }


    /////////////////////////////////////////////////////
    public virtual bool IsAttacking()
    {
        return true;
    }

    public virtual bool StartAttacking()
    {
        return false;
    }

    protected void preUpdateStatus()
    {
        if (GetComponent<AudioSource>() != null)
        {
            // A timeScale of 0 always silences this object's audio; otherwise it plays or stops to
            // follow soundOn.
            if (Time.timeScale == 0)
            {
                if (this.GetComponent<AudioSource>().isPlaying == true)
                {
                    GetComponent<AudioSource>().Stop();
                }
            }
            else if (Config.GetInstance().soundOn == true && this.GetComponent<AudioSource>().isPlaying == false)
            {
                GetComponent<AudioSource>().Play();
            }
            else if (Config.GetInstance().soundOn == false && this.GetComponent<AudioSource>().isPlaying == true)
            {
                GetComponent<AudioSource>().Stop();

            }

        }

    }
    //updateStatus
    protected void updateStatus()
    {
        if (m_dead)
        {
            
            return;
        }




        if (health != null)
        {
            // Show and Appear also turn the bar on, but this check overrides them on the next
            // call.
            if (Config.GetInstance().enemyHealthBarOn &&
                m_disappear == false && m_hide == false
                && m_enemyBase.hideEnemyHealthBar == false)
            {
                health.barVisible = true;
                health.transform.position = transform.position + new Vector3(0, healthBarHeight, 0);
            }
            else
            {
                health.barVisible = false;
            }
        }


        if (bShooting && Time.time - lastShootTime > shootingInterval)
        {                      //time to shoot
            // Each volley spawns one bullet per fire position, aimed at the main camera with up to
            // 3 units of random offset before normalizing; VelocityChange gives bulletSpeed at
            // once whatever the mass, and each bullet is destroyed after 3 seconds.
            for (int i = 0; i < firePosition.Length; i++)
            {                                           //for different enemy that have differnt bullets
                Vector3 direction = Camera.main.transform.position - firePosition[i].position + Random.insideUnitSphere * 3;                 //random
                direction.Normalize();                                                      //normalized

                Quaternion rotation = Quaternion.LookRotation(direction);
                GameObject newBullet = Instantiate(bullet, firePosition[i].position, rotation) as GameObject;
                newBullet.GetComponent<Rigidbody>().AddForce(direction * bulletSpeed, ForceMode.VelocityChange);
                Destroy(newBullet, 3);                                                      //new bullet destroy in 3 seconds
            }

            lastShootTime = Time.time;
        }

        if (bShooting)                                                                      //shooting  fire sound
        {

            if (Config.GetInstance().soundOn &&
                gunFireSound != null && gunFireSound.isPlaying == false)
            {
                gunFireSound.Play();
            }
            else if (!Config.GetInstance().soundOn &&
                gunFireSound != null && gunFireSound.isPlaying == true)
            {
                gunFireSound.Stop();

            }

            // Player damage comes from this timer, not from bullet hits: each tick deals
            // damageRate * damageApplyInterval * (1 + m_turnCount * damageRiseRatio), so with
            // damageRate 10, interval 0.5, ratio 0.1 and two turns a tick deals 10 * 0.5 * 1.2 =
            // 6.
            if (Time.time - attackingStartTime > damageApplyInterval)
            {
                m_player.ShotByEnemy(damageRate * damageApplyInterval * (1f + m_turnCount * damageRiseRatio));
                attackingStartTime = Time.time;                                     //shooting start time
            }
        }
        else if (gunFireSound != null && gunFireSound.isPlaying)
        {
            gunFireSound.Stop();
        }

        //smoke
        if (damagedEngines < engineSmokes.Length && m_hp < maxHealth * (engineSmokes.Length - damagedEngines) / (engineSmokes.Length + 1)
            && !engineSmokes[damagedEngines].active)
        {
            // Reached when engine k of N drops below maxHealth * (N - k) / (N + 1): with two
            // engines and maxHealth 300 the first smokes under 200 and the second under 100, at
            // most one per call.
            enginesWithSmoke[damagedEngines].SetActive(false);
            engineSmokes[damagedEngines].SetActive(true);
            ++damagedEngines;
        }
    }

    protected void StartShooting()
    {
        bShooting = true;
        // Both timers restart, so the first volley and first damage tick each wait a full
        // interval.
        lastShootTime = Time.time;
        attackingStartTime = Time.time;
    }

    protected void StopShooting()
    {
        bShooting = false;
        // Flags on the player that this enemy's shooting has ended.
        m_player.enemyEndOfShoot = true;
    }

    public void ForceDie()
    {
        Die();
    }






    protected void Die()
    {
        // The enabled check lets Die run its effects only once.
        if (enabled == false)
        {
            return;
        }

        // health
        if (health != null)
        {
            Destroy(health.gameObject);
            health = null;
        }

        // hide plane
        foreach (GameObject obj in plane)
        {
            Destroy(obj);
        }

        // random pieces
        if (piece.Length > 0)
        {
            // One of the debris variants is picked at random and starts from the enemy's current
            // velocity and position.
            int index = Random.Range(0, piece.Length);
            piece[index].SetStartSpeed(GetCurrentSpeed());
            piece[index].explosionCenter = transform.position;
            piece[index].enabled = true;
        }

        // explode
        if (explosion != null)                                  //explode is particle
        {
            explosion.Emit(1);
        }

        if (Config.GetInstance().soundOn == true && explosionSound != null)         //sound
        {
            explosionSound.Play();
        }

        // shock
        float distance = Mathf.Min((transform.position - m_player.transform.position).magnitude, 0.9f * explodeShockDistance);
        // Distance is capped at 0.9 of explodeShockDistance, so even far enemies shake the camera:
        // with defaults 1000 and 5, an enemy 200 away gives 5 * 800 / 1000 / 10 = 0.4, and one
        // 2000 away is capped to 900 and gives 0.05. The main camera needs a Rigidbody.
        float shockTorque = Mathf.Max(explodeShockRate * (explodeShockDistance - distance) / explodeShockDistance, 0f) / 10;
        Camera.main.GetComponent<Rigidbody>().AddTorque(Random.insideUnitSphere * shockTorque, ForceMode.Impulse);

        //update state
        m_dead = true;
        // shootdown marks a kill; FlyAway sets dead with shootdown false.
        m_shootdown = true;

        GetComponent<Collider>().enabled = false;
        // Once disabled, the enabled checks turn away later Die, FlyAway, Hide, Show, Disappear
        // and Appear calls.
        enabled = false;

        if (GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().enabled = false;
        }

        if (cannonBall != null)
        {
            cannonBall.LoseFocus();
        }
    }

    protected void FlyAway()
    {
        if (enabled == false)
            return;

        if (health != null)                 
        {
            Destroy(health.gameObject);
            health = null;
        }

        // Unlike Die, the plane stays visible and no debris, explosion or camera shock is
        // produced.
        m_dead = true;
        m_shootdown = false;
        enabled = false;
        GetComponent<Collider>().enabled = false;

        if (GetComponent<AudioSource>() != null)
            GetComponent<AudioSource>().enabled = false;
    }

    protected void Hide()
    {
        if (enabled == false)
            return;

        // Hide keeps the collider and audio on; Disappear also turns those off.
        hide = true;

        foreach (GameObject obj in plane)
        {
            obj.SetActive(false);
        }

        if (health != null)
        {
            health.barVisible = false;
        }
    }

    protected void Show()
    {
        if (enabled == false)
            return;

        hide = false;

        foreach (GameObject obj in plane)
        {
            obj.SetActive(true);
        }

        if (health != null)
        {
            health.barVisible = true;
        }
    }

    protected void Disappear()              //for stealth enemy Enemy4
    {
        if (enabled == false)
            return;

        disappear = true;
        GetComponent<Collider>().enabled = false;

        foreach (GameObject obj in plane)
        {
            obj.SetActive(false);
        }

        if (health != null)
        {
            health.barVisible = false;
        }

        if (GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().enabled = false;
        }
    }

    protected void Appear()     //for stealth enemy Enemy4
    {
        if (enabled == false)
            return;

        disappear = false;
        GetComponent<Collider>().enabled = true;

        foreach (GameObject obj in plane)
        {
            obj.SetActive(true);
        }

        if (health != null)
        {
            health.barVisible = true;
        }

        if (GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().enabled = true;
        }
    }





    void OnDestroy()
    {
        // Die and FlyAway null health after destroying the bar, so this only removes a bar still
        // present when the enemy is destroyed.
        if (health != null)
        {
            Destroy(health.gameObject);
        }
    }
    public void Init(EnemyBase enemyBase, Player player, float waitingTime, float[] turnAngles)
    {
        m_enemyBase = enemyBase;
        m_player = player;
        m_emergeTime = Time.time;
        m_waitingTime = waitingTime;
        m_turnAngles = turnAngles;
        m_turnCount = 0;


        // A multiplier array shorter than the type index leaves that value unscaled.
        if (m_enemyBase.enemySpeedMultiple.Length > (int)type)
        {
            speed *= m_enemyBase.enemySpeedMultiple[(int)type];
        }

        // Config's enemyHealth and enemyDamageRate are indexed directly by type and need an entry
        // for every type used.
        maxHealth = Config.GetInstance().enemyHealth[(int)type];                                //MaxHealth init

        if (m_enemyBase.enemyHealthMultiple.Length > (int)type)
        {
            maxHealth *= m_enemyBase.enemyHealthMultiple[(int)type];
        }

        m_hp = maxHealth;

        damageRate = Config.GetInstance().enemyDamageRate[(int)type];              //damageRate init

        // The bar can only be marked as a boss bar if Awake created one.
        if (m_enemyBase.IsBoss(type) && health != null)
        {
            health.isBoss = true;
        }

        if (enemyBase.allEnemyHide)
        {
            Hide();
        }
        // Both scale with speed: at speed 100 and a Config rate of 10, damageRate is 10 and a tick
        // comes every 0.5 s; at speed 200 damageRate is 20 and ticks every 0.25 s.
        damageRate = speed * damageRate / 100f;
        damageApplyInterval = 50 / speed;       //cal interval
        damageRiseRatio = Config.GetInstance().enemyDamageRiseRatio;
    }

    public virtual Vector3 GetCurrentSpeed()
    {
        // The local -X axis is the flight direction; Die passes this velocity to the debris
        // pieces.
        Vector3 dir = transform.TransformDirection(-1, 0, 0);

        return dir * speed;
    }
}
