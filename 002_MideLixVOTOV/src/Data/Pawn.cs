/*
 * Asset describing a pawn: its key, display name, sprite and shadow sprite, a cost, and whether it
 * starts unlocked.
 */
using UnityEngine;

namespace MideLix.VOTOV.Data
{
    [CreateAssetMenu(fileName = "New Pawn", menuName = "VOTOV/Pawn", order = 220)]
    public class Pawn : ScriptableObject
    {
        public string key;
        public string displayName;
        public Sprite pawnSprite;
        public Sprite pawnShadow;
        public int cost;
        public bool unlockedByDefault;
    }
}
