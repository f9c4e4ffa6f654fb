/*
 * Drives the character's Animator and swaps its arm and plasma sprites through SpriteResolvers.
 * Initialize must run before SetThothevAnimation, since it caches the Animator.
 * AssignRandomThothevHands picks a random ThothevHands entry and enables the plasma renderer only
 * when that entry names a plasma label. ShowApplause activates the applause object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Experimental.U2D.Animation;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.Helpers
{
    public class ThothevAnimator : MonoBehaviour
    {
        [Header("Thothev")]
        [SerializeField] List<ThothevHands> thothevHands = new List<ThothevHands>();
        [SerializeField] public SpriteResolver armsSpriteResolver;
        [SerializeField] SpriteRenderer plasmaSpriteRenderer;
        [SerializeField] public SpriteResolver plasmaSpriteResolver;

        [Header("Applause")]
        [SerializeField] GameObject applause;

        Animator thothevAnimator;
        GameManager gameManager;

        public void Initialize(GameManager gM)
        {
            gameManager = gM;
            thothevAnimator = GetComponent<Animator>();
        }

        /// <summary>
        /// animatorParam is a hashed trigger id, such as one from Animator.StringToHash.
        /// </summary>
        public void SetThothevAnimation(int animatorParam)
        {
            thothevAnimator.SetTrigger(animatorParam);
        }
    
        public void AssignRandomThothevHands()
        {
            ThothevHands randomHands = thothevHands.RandomFromList();
            armsSpriteResolver.SetCategoryAndLabel("Tothev Changeable Arms", randomHands.armSprite);

            if (randomHands.plasmaSprite != string.Empty)
            {
                //Make plasma sprite visible
                plasmaSpriteRenderer.enabled = true;
                plasmaSpriteResolver.SetCategoryAndLabel("Tothev Changeable Plasma", randomHands.plasmaSprite);
            }
            else
            {
                plasmaSpriteRenderer.enabled = false;
            }
        }

        public void ShowApplause()
        {
            applause.SetActive(true);
        }
    }

    [System.Serializable]
    public struct ThothevHands
    {
        /// <summary>
        /// Labels looked up in the Tothev Changeable Arms and Tothev Changeable Plasma sprite
        /// library categories.
        /// </summary>
        public string armSprite;
        public string plasmaSprite;
    }
}
