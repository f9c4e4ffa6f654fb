namespace MideLix.Shipyard.Utilities.Extensions
{
    /// <summary>
    /// This static class adds bool values to Unity's PlayerPrefs, stored as the integers 0 and 1.
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Returns the stored bool, or the default when the key was never set.
        /// </summary>
        public static bool GetBool(string key, bool defaultValue)
        {
            return UnityEngine.PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        }

        /// <summary>
        /// Stores the bool under the key.
        /// </summary>
        public static void SetBool(string key, bool value)
        {
            UnityEngine.PlayerPrefs.SetInt(key, value ? 1 : 0);
        }
    }
}
