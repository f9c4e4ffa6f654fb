/*
 * Points the Cinemachine virtual camera at a target and swaps its Perlin noise profile between a
 * normal one and a shake one. A saved setting, on by default, can disable shaking. Initialize must
 * run first, because it finds the camera and noise component and loads that setting.
 */
using UnityEngine;
using Cinemachine;
using MideLix.Shipyard.Utilities.Extensions;
using PlayerPrefs = MideLix.Shipyard.Utilities.Extensions.PlayerPrefs;

namespace MideLix.VOTOV.Singletons
{
    public class CameraController : MonoBehaviour
    {
        [Header("Noise Profiles")]
        [SerializeField] private NoiseSettings normalNoiseProfile;
        [SerializeField] private NoiseSettings screenShakeNoiseProfile;

        private CinemachineVirtualCamera cinemachineCamera;
        private CinemachineBasicMultiChannelPerlin noise;
        private GameManager gameManager;

        [Header("Camera Settings")]
        public bool screenshaking = true;

        public void Initialize(GameManager gM)
        {
            gameManager = gM;
            cinemachineCamera = transform.GetComponentInChildren<CinemachineVirtualCamera>();
            noise = cinemachineCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();

            screenshaking = PlayerPrefs.GetBool("Screenshaking", true);
        }

        public void AssignTarget(Transform target)
        {
            cinemachineCamera.m_Follow = target;
        }

        /// <summary>
        /// Turning shaking off also ends any shake in progress at once, and the new value is saved.
        /// </summary>
        public void ChangeCameraScreenshaking()
        {
            screenshaking = !screenshaking;
            if (!screenshaking)
            {
                StopCameraShake();
            }
            PlayerPrefs.SetBool("Screenshaking", screenshaking);
        }

        public void StartCameraShake()
        {
            if (!screenshaking)
            {
                return;
            }
            noise.m_NoiseProfile = screenShakeNoiseProfile;
        }

        /// <summary>
        /// Restores the normal profile whatever the setting is, so a running shake can always be
        /// stopped.
        /// </summary>
        public void StopCameraShake()
        {
            noise.m_NoiseProfile = normalNoiseProfile;
        }
    }
}
