/*
 * Runs one zombie from spawn to death. Awake picks a random sound, and by type a skin and an
 * animator state. Update keeps the NavMeshAgent chasing StaticScript.curCarForLevel and turns the
 * body to face its motion. The first solid collider that enters the trigger calls Damage, which
 * hands the body to DestroyAnimator for ragdoll physics, pushes it, plays the effect chosen by
 * particleTypeStandart and drops a blood decal. Freezed locks that effect to Ice, so any later
 * Damage shows ice whatever type is requested.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class Zombie : MonoBehaviour
{
    public Rigidbody rb;
    public ParticleSystem blood;
    public ParticleSystem fire;
    public ParticleSystem electro;
    public ParticleSystem Ice;
    public float strength;
    public int damage;
    public GameObject colliders;
    public GameObject[] bloods;
    public Transform bloodSpawnPos;
    public NavMeshAgent navMeshAgent;
    public GameObject curSkin;
    public GameObject shadow;
    public GameObject[] SkinVariant;
    public ZombieType zombieType;
    Animator animator;
    public AudioClip[] sounds;
    AudioSource audioSource;
    public Material FreezedMaterial;
    bool triggered;
    public ParticleType particleTypeStandart;

    public enum ParticleType
    {
        Blood,
        Fire,
        Electro,
        Ice,
    }

    public enum ZombieType
    {
        Runer,
        Toxic,
        Boss,
        Simple,
        Jumper,
    }

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        // Integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can come
        // up; an empty sounds array gives index 0 and throws.
        audioSource.clip = sounds[UnityEngine.Random.Range(0, sounds.Length)];
        animator = GetComponent<Animator>();
        if (navMeshAgent)
        {
            // Rotation is set by hand in Update from the agent's velocity instead.
            navMeshAgent.updateRotation = false;
        }

        switch (zombieType)
        {
            case ZombieType.Runer:
                if (navMeshAgent && animator)
                {
                    // Runners always use state 10; Boss, Simple and Jumper draw 1 to 5, since
                    // Range(1, 6) excludes 6.
                    animator.SetInteger("State", 10);
                }
                break;
            case ZombieType.Boss:
                // Only Boss and Simple choose a skin here; for other types curSkin must already be
                // set in the inspector, because the trigger handlers, Damage with Ice and Freezed
                // all use it.
                if(SkinVariant.Length > 0)
                {
                    int skinIndex = UnityEngine.Random.Range(0, SkinVariant.Length);
                    SkinVariant[skinIndex].SetActive(true);
                    curSkin = SkinVariant[skinIndex];
                }
                if (navMeshAgent && animator)
                {
                    animator.SetInteger("State", UnityEngine.Random.Range(1, 6));
                }
                break;
            case ZombieType.Simple:
                if (SkinVariant.Length > 0)
                {
                    int skinIndex = UnityEngine.Random.Range(0, SkinVariant.Length);
                    SkinVariant[skinIndex].SetActive(true);
                    curSkin = SkinVariant[skinIndex];
                }
                if (navMeshAgent && animator)
                {
                    animator.SetInteger("State", UnityEngine.Random.Range(1, 6));
                }
                break;
            case ZombieType.Jumper:
                if (navMeshAgent && animator)
                {
                    animator.SetInteger("State", UnityEngine.Random.Range(1, 6));
                }
                break;
            case ZombieType.Toxic:
                break;
        }


    }
    private void Update()
    {
        if (navMeshAgent
        && navMeshAgent.enabled
        && navMeshAgent.pathStatus != NavMeshPathStatus.PathInvalid)
        {
            // The destination is refreshed every frame while the last path is complete or partial,
            // so the chase follows the car as it moves.
            navMeshAgent.SetDestination(StaticScript.curCarForLevel.transform.position);
            // A zero velocity has no direction to face, so the last rotation is kept while the
            // agent stands still.
            if (navMeshAgent.velocity.normalized != Vector3.zero)
            {
                transform.rotation = Quaternion.LookRotation(navMeshAgent.velocity.normalized);
            }
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 9 && !other.isTrigger && !triggered && other.GetComponent<CarControll>())
        {
            // The push grows with the car's speed: a GetSpeed of 10 gives an impulse force of 500
            // with radius 100.
            Damage(other.transform.position, other.GetComponent<CarControll>().GetSpeed() * 50, 100, ParticleType.Blood);
        }
        else if (!other.isTrigger && !triggered)
        {
            // Any other solid collider also triggers Damage, but with zero force, so the body only
            // collapses into its ragdoll.
            Damage(other.transform.position, 0, 100, ParticleType.Blood);
        }

        // Entering a layer 21 trigger wakes a sleeping zombie unless it is frozen or dead (its
        // animator destroyed); OnTriggerExit puts a living one back to sleep.
        if (other.gameObject.layer == 21 && particleTypeStandart != ParticleType.Ice && animator)
        {
            animator.enabled = true;
            curSkin.SetActive(true);
            if (navMeshAgent)
            {
                navMeshAgent.enabled = true;
            }
            audioSource.enabled = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.layer == 21 && animator)
        {
            animator.enabled = false;
            curSkin.SetActive(false);
            if (navMeshAgent)
            {
                navMeshAgent.enabled = false;
            }
            audioSource.enabled = false;
        }
    }

    public void Damage(Vector3 pos, float force, int radius, ParticleType particleType = ParticleType.Blood)
    {
        // Once frozen, Ice stays the effect whatever type the caller passes.
        if (particleTypeStandart != ParticleType.Ice)
        {
            particleTypeStandart = particleType;
        }

        // Audio is disabled while the zombie sleeps or is frozen, so no sound plays then.
        if (audioSource.enabled)
        {
            audioSource.Play();
        }

        // Switches to the ragdoll colliders, stops the agent and Update, and schedules the
        // object's removal 10 seconds later, all before the push is applied.
        DestroyAnimator();

        // The upwards modifier of 3 lowers the apparent blast point, so the body is thrown up as
        // well as away.
        rb.AddExplosionForce(
                    force,
                    pos,
                    radius, 3.0F,
                    ForceMode.Impulse);

        switch (particleTypeStandart)
        {
            case ParticleType.Blood:
                blood.Play(true);
                break;
            case ParticleType.Fire:
                fire.Play(true);
                break;
            case ParticleType.Electro:
                electro.gameObject.SetActive(true);
                electro.Play(true);
                break;
            case ParticleType.Ice:
                curSkin.SetActive(false);
                Ice.gameObject.SetActive(true);
                // Unparented so the ice effect is not removed with the zombie when
                // DestroyAnimator's delayed Destroy runs.
                Ice.transform.parent = null;
                Ice.Play(true);
                break;
        }

        // Set after the effects so OnTriggerEnter never calls Damage a second time; direct calls
        // to Damage are not blocked.
        triggered = true;

        float scale = UnityEngine.Random.Range(0.5f, 1f);

        // Integer Range gives a yaw from 0 to 179 degrees, and the 90 degree pitch lays the decal
        // flat.
        GameObject go = Instantiate(bloods[UnityEngine.Random.Range(0, bloods.Length)], bloodSpawnPos.position, Quaternion.Euler(90, UnityEngine.Random.Range(0, 180), 0));

        // Only X and Z are scaled, by one shared factor from 0.5 to 1, so the decal stays round
        // and keeps its thickness.
        go.transform.localScale = new Vector3(scale, 1, scale);
    }

    public void Freezed()
    {
        // The guard counts a kill only once, however often Freezed is called.
        if (particleTypeStandart != ParticleType.Ice)
        {
            StaticScript.killedZombies += 1;
            particleTypeStandart = ParticleType.Ice;

            curSkin.GetComponent<SkinnedMeshRenderer>().material = FreezedMaterial;

            if (navMeshAgent)
            {
                navMeshAgent.enabled = false;
            }

            audioSource.enabled = false;
            // The animator is disabled, not destroyed, so a later Damage can still turn the frozen
            // body into a ragdoll.
            animator.enabled = false;
        }
    }

    public void DestroyAnimator()
    {
        if (navMeshAgent)
        {
            navMeshAgent.enabled = false;
        }
        // The limb colliders take over from the capsule that is destroyed next.
        colliders.SetActive(true);
        Destroy(GetComponent<CapsuleCollider>());
        Destroy(animator);
        if (shadow)
        {
            shadow.SetActive(false);
        }
        Destroy(gameObject, 10f);
        enabled = false;
    }
}
