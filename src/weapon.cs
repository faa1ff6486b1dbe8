/*
 * Tracks the fire-rate cooldown and plays the local effects of each shot. Update raises
 * fireBreakTimer until it reaches gunData.fireRate and only then sets readyToFire. FireFx resets
 * the timer, so a caller that checks readyToFire gets one shot per fireRate seconds. FireFx also
 * plays the sound, flashes the muzzle for 0.1 s, kicks every free-look camera, spawns a decal or
 * blood at the hit, invokes OnFire and removes one round.
 */
using Cinemachine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
// weapon class to handle muzzle flash animations/sfx , recoil , gun properties ( # bullets ,fire rate , damage )

public class weapon : MonoBehaviour
{
    public int localId;
    public GunData gunData;
    public GameObject muzzleFlash;
    public GameObject mag;
    public Transform firingPosition;
    public AudioSource audioSource;
    public GameObject decal;
    public GameObject blood;



    public bool readyToFire = false;
    float fireBreakTimer = 0;
    IEnumerator muzzleFlashRoutine;

    [Header("Shooter Properties")]
    public LayerMask mask;
    public int roundsInMag = 0;
    public UnityEvent OnFire;
    public Transform weaponInBack;
    // Start is called before the first frame update
    void Start()
    {
        muzzleFlash.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (fireBreakTimer < gunData.fireRate)
        {
            fireBreakTimer += Time.deltaTime;
            readyToFire = false;
            return;
        }
        readyToFire = true;

    }

    public void FireFx(bool trueHit, bool playerHit, Vector3 hitPoint, Vector3 hitNormal)
    {

        audioSource.PlayOneShot(gunData.fireSFX);

        //reset fire break
        fireBreakTimer = 0;

        // Stops the previous flash so its delayed SetActive(false) cannot hide the flash of a
        // newer shot.
        if (muzzleFlashRoutine != null)
            StopCoroutine(muzzleFlashRoutine);
        muzzleFlashRoutine = FireMuzzleFlash();
        StartCoroutine(muzzleFlashRoutine);

        CinemachineFreeLook[] cams = FindObjectsOfType<CinemachineFreeLook>();

        for (int i = 0; i < cams.Length; i++)
        {
            // The upward kick is a random float between 0 and verticalRecoil on every free-look
            // camera.
            cams[i].m_YAxis.Value -= Random.Range(0 , gunData.verticalRecoil);

            // Random.Range with ints excludes 100, so values 51 to 99 turn right: 49 of 100
            // outcomes.
            if (Random.Range(0, 100) > 50)
            {
                cams[i].m_XAxis.Value += Random.Range(0,gunData.horizontalRecoil);
            }
            else
            {
                cams[i].m_XAxis.Value -= Random.Range(0, gunData.horizontalRecoil);
            }

        }


        if (trueHit)
        {
            if (!playerHit)
            {
                Instantiate(decal, hitPoint, Quaternion.FromToRotation(Vector3.up, hitNormal));
            }
            else
            {
                Vector3 dir = transform.position - hitPoint;

                GameObject blood1 = Instantiate(blood, hitPoint, Quaternion.LookRotation(dir));
                // Beyond 1 unit from the camera, the blood is scaled by distance / 2.5. For
                // example, 10 units gives ×4 and 2 units gives ×0.8.
                blood1.transform.localScale = blood1.transform.localScale * (Vector3.Distance( hitPoint , Camera.main.transform.position  ) > 1 ? Vector3.Distance(hitPoint, Camera.main.transform.position) / 2.5f : 1  );
            }
        }


        OnFire.Invoke();

        roundsInMag--;
    }




    IEnumerator FireMuzzleFlash()
    {
        muzzleFlash.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        muzzleFlash.SetActive(false);
    }
}
