/*
 * Drives a gun's visuals and sound from one shooting flag. Shoot sets the flag and starts or stops
 * the audio. Each frame, Update spins two barrels up toward a capped speed while firing and winds
 * them down afterwards, and it replays the bullet animations while the flag is set. HeatUp tints
 * the first barrel's shared material between two colours. Awake fetches that material before Init,
 * so the HeatUp(0) inside Init can apply the normal colour.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
    
    public Animation[] bulletAnim;
    public GameObject[] gunBarrel;
    public bool gunBarrelRollable = false;
    public float maxGunBarrelRollSpeed = 360.0f * 2;
    /// <summary>
    /// Degrees per second per second. With the defaults, a barrel reaches 720 deg/s in 0.2 s while
    /// firing and takes 5 s to stop, because it slows by 144 deg/s each second.
    /// </summary>
    public float speedUp = 3600, speedDown = 360.0f / 2.5f;
    public Color normalColor;
    public Color heatColor;
    public float heatDiffuse = 6;
    private float gunBarrelRollSpeed;
    public Transform[] bulletFirePos;
    private Material mat;
    public AudioSource sound;
    private bool boolShooting;

    private void Awake()
    {
        if (gunBarrel.Length > 0)
        {
            // sharedMaterial is the material asset itself, so HeatUp's tint reaches every renderer
            // that uses it, not just this barrel.
            mat = gunBarrel[0].GetComponent<Renderer>().sharedMaterial;
        }
        Init();
    }

    public void Init()
    {
        boolShooting = false;
        gunBarrelRollSpeed = 0;
        HeatUp(0);
    }

    public void Shoot(bool b)
    {
        boolShooting = b;
        if (Config.GetInstance().soundOn)
        {
            if (b && !sound.isPlaying)
            {
                sound.Play();
            }
            if (!b && sound.isPlaying)
            {
                sound.Stop();
            }
        }
    }

    //[0.0 - 1.0]
    public void HeatUp(float heatRatio)
    {
        if (mat != null)
        {
            mat.color = Color.Lerp(normalColor, heatColor, heatRatio);
            // With heatRatio 0.5 and the default heatDiffuse of 6, the shader's _DiffuseIncrease
            // becomes 3.
            mat.SetFloat("_DiffuseIncrease", Mathf.Lerp(0, heatDiffuse, heatRatio));
        }
    }

	private void Update ()
    {
        if (gunBarrelRollable)
        {
            //GUNBARREL ROLLING ANIMATION
            if (boolShooting)
            {
                gunBarrelRollSpeed += speedUp * Time.deltaTime;
                gunBarrelRollSpeed = Mathf.Min(gunBarrelRollSpeed, maxGunBarrelRollSpeed);
            }
            else
            {
                gunBarrelRollSpeed -= speedDown * Time.deltaTime;
                gunBarrelRollSpeed = Mathf.Max(gunBarrelRollSpeed, 0);
            }
            if (gunBarrelRollSpeed > 0)
            {
                gunBarrel[0].transform.Rotate(gunBarrelRollSpeed * Time.deltaTime, 0, 0);
                // The second barrel turns the opposite way, so rolling needs at least two entries
                // in gunBarrel.
                gunBarrel[1].transform.Rotate(-gunBarrelRollSpeed * Time.deltaTime, 0, 0);
            }
        }

        //BULLET ANIMATION
        if (boolShooting)
        {
            for (int i = 0; i < bulletAnim.Length; i++)
            {
                if (!bulletAnim[i].isPlaying)
                {
                    bulletAnim[i].Play("bullet");
                }
            }
        }
	}
}
