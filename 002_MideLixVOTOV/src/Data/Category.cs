/*
 * Asset holding a quiz category's lookup key, display name, tile icon, colour and description;
 * Database.GetCategory finds one by key.
 */
using UnityEngine;

namespace MideLix.VOTOV.Data
{
    [CreateAssetMenu(fileName = "New Category", menuName = "VOTOV/Category", order = 100)]
    public class Category : ScriptableObject
    {
        [Header("Key")]
        public string key;
        public string displayName;
        public Sprite tileIcon;
        public Color displayColor;
        [TextArea] public string description;
    }
}
