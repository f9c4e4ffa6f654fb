/*
 * On Awake, gives the SpriteRenderer a random sprite from potentialSprites and, if randomFlip is
 * set, takes its horizontal flip from RandomExtensions.OneOrAnother, so each instance can look
 * different.
 */
using System.Collections.Generic;
using UnityEngine;
using MideLix.Shipyard.Utilities.Extensions;

namespace MideLix.VOTOV.Helpers
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class RandomSpritePicker : MonoBehaviour
    {
        [SerializeField] List<Sprite> potentialSprites = new List<Sprite>();
        [SerializeField] bool randomFlip;

        private void Awake()
        {
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();

            spriteRenderer.sprite = potentialSprites.RandomFromList();

            if (randomFlip)
                spriteRenderer.flipX = RandomExtensions.OneOrAnother();
        }
    }
}
