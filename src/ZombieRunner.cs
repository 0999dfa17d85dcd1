/*
 * Sets the runner animation on Start and, every ten physics steps, points the agent at the current
 * car.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class ZombieRunner : MonoBehaviour
{
    public NavMeshAgent navMeshAgent;
    public Animator animator;
    void Start()
    {
        if (animator)
        {
            animator.SetInteger("State", 2);
        }
        StartCoroutine(Run());
    }

    void OnTriggerEnter1(Collider other)
    {
        if (other.gameObject.layer == 9)
        {
            GetComponent<Collider>().enabled = false;
            if (animator)
            {
                animator.SetInteger("State", 2);
            }
            StartCoroutine(Run());
        }
    }

    IEnumerator Run()
    {
        while (true)
        {
            // Ten FixedUpdate waits, or 0.2 seconds at Unity's default 0.02 second fixed timestep.
            for (int i = 0; i < 10; i++)
            {
                yield return new WaitForFixedUpdate();
            }
            // A partial path is refreshed too, so the runner keeps following the car.
            if (navMeshAgent.enabled && navMeshAgent.pathStatus != NavMeshPathStatus.PathInvalid)
            {
                // curCarForLevel must be assigned before the first refresh, or this throws.
                navMeshAgent.SetDestination(StaticScript.curCarForLevel.transform.position);
            }
        }
    }
}
