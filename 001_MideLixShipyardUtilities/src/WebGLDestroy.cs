namespace MideLix.Shipyard.Utilities
{
    using UnityEngine;

    /// <summary>
    /// Script to destroy objects if the game is built for WebGL.
    /// </summary>
    public class WebGLDestroy : MonoBehaviour
    {
        /// <summary>
        /// On wake, a WebGL build destroys this object; other builds keep it.
        /// </summary>
        private void Awake()
        {
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                Destroy(gameObject);
            }
        }
    }
}
