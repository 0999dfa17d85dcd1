/*
 * On its first collision with a layer 9 body, the hand hinges onto that body for 3 to 9 seconds,
 * then removes both the joint and itself.
 */
using UnityEngine;

public class ZombieHand : MonoBehaviour
{
    bool triggered;
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == 9 && !triggered)
        {
            triggered = true;
            int gripTime = UnityEngine.Random.Range(3, 10);
            gameObject.AddComponent<HingeJoint>().connectedBody = collision.rigidbody;
            Destroy(GetComponent<HingeJoint>(), gripTime);
            Destroy(this, gripTime);
        }
    }
}
