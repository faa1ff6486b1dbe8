// Stand-in for Cinemachine, which can't be had here: the brain puts its camera behind the enabled
// free-look camera's Follow target, turned by its X axis.
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public struct AxisState
    {
        public float Value;
    }

    public class CinemachineFreeLook : MonoBehaviour
    {
        public Transform Follow, LookAt;
        public AxisState m_XAxis, m_YAxis;
    }

    public class CinemachineBrain : MonoBehaviour
    {
        const float distance = 3;

        void LateUpdate()
        {
            CinemachineFreeLook cam = FindObjectsOfType<CinemachineFreeLook>().FirstOrDefault(c => c.enabled && c.Follow != null);
            if (cam == null)
                return;
            transform.rotation = Quaternion.Euler(0, cam.m_XAxis.Value, 0);
            transform.position = cam.Follow.position - transform.forward * distance;
        }
    }

    public class CinemachineImpulseSource : MonoBehaviour
    {
        public void GenerateImpulse(Vector3 velocity) { }
    }
}
