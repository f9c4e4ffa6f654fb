namespace MideLix.Shipyard.Utilities
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// This script allows us to override controller navigation for better support with WebGL builds.
    /// </summary>
    public class WebGLReroute : MonoBehaviour
    {
        /// <summary>
        /// Each field holds a target to reroute to; a null field leaves that direction without an
        /// override.
        /// </summary>
        [Header("Re-Routes")]
        public Selectable upNavigation;     // up navigation override.
        public Selectable downNavigation;   // down navigation override.
        public Selectable leftNavigation;   // left navigation override.
        public Selectable rightNavigation;  // right navigation override.
    }
}
