/*
 * Holds four reward values set in the inspector and has no behaviour of its own.
 */
using UnityEngine;

public class LevelRewards : MonoBehaviour
{

    public float zombie;
    public float distance;
    public float time;
    public float airTime;
}
