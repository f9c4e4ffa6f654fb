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


        /// <summary>
        /// On wake, a WebGL build points the navigation of the Selectable on this object at each
        /// target set; other builds keep the navigation as it is.
        /// </summary>
        private void Awake()
        {
            if (Application.platform != RuntimePlatform.WebGLPlayer)
            {
                return;
            }

            Selectable selectable = GetComponent<Selectable>();
            Navigation navigation = selectable.navigation;
            navigation.selectOnUp = upNavigation ? upNavigation : navigation.selectOnUp;
            navigation.selectOnDown = downNavigation ? downNavigation : navigation.selectOnDown;
            navigation.selectOnLeft = leftNavigation ? leftNavigation : navigation.selectOnLeft;
            navigation.selectOnRight = rightNavigation ? rightNavigation : navigation.selectOnRight;
            selectable.navigation = navigation;
        }
    }
}
