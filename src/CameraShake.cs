/*
 * Global camera shake: Awake stores the instance in a static field and finds the virtual camera's
 * Perlin noise; Shake sets amplitude and a countdown that FixedUpdate lowers by 0.01 per step,
 * zeroing amplitude once it drops below zero.
 */
using Cinemachine;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public static CameraShake cameraShake;
    CinemachineBasicMultiChannelPerlin shaker;
    private void Awake()
    {
        cameraShake = this;
        shaker = GetComponent<CinemachineVirtualCamera>().GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
    }
    float tempTime;
    public void Shake(float intensity, float time)
    {
        shaker.m_AmplitudeGain = intensity;
        tempTime = time;
    }
    private void FixedUpdate()
    {
        if (tempTime >= 0)
        {
            tempTime -= 0.01f;
        }
        else
        {
            shaker.m_AmplitudeGain = 0;
        }
    }
}
