namespace MideLix.Shipyard.Utilities
{
    using UnityEngine;

    /// <summary>
    /// Script to destroy objects if the game is built for WebGL.
    /// </summary>
    public class WebGLDestroy : MonoBehaviour { }
}
