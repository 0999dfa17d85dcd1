// Stand-in for Cinemachine's virtual camera and its noise component (Cinemachine namespace); nothing is rendered.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    [System.Serializable]
    public class CinemachineComponentBase { }

    [System.Serializable]
    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow;
        public Transform LookAt;
        [SerializeField] List<CinemachineComponentBase> m_Components = new List<CinemachineComponentBase>();

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => m_Components.Find(c => c is T) as T;
        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase, new()
        {
            // Only a component of the same type is replaced here, while Cinemachine replaces
            // whatever component holds the same pipeline stage.
            m_Components.RemoveAll(c => c is T);
            var c = new T();
            m_Components.Add(c);
            return c;
        }
    }
}
