/*
 * Runs the credits panel. On opening, it gives each pawn animator a random Offset. While the
 * pointer is over a team's pawn, that developer's images stay white and the others turn grey, and
 * all are reset on exit. Closing only triggers the Hide animation. Deactivation happens in
 * HideCreditsPanel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.UI
{
    public class CreditsPanel : MonoBehaviour
    {
        [Header("Developer Listings")]
        [SerializeField] private List<DeveloperListing> developerListings = new List<DeveloperListing>();
        [SerializeField] private List<Animator> pawnAnimators = new List<Animator>();

        private Animator animator;
        private static readonly int offsetAnimatorParam = Animator.StringToHash("Offset");
        private static readonly int hideAnimatorParam = Animator.StringToHash("Hide");

        private GameManager gameManager;

        public void Initialize(GameManager gM)
        {
            gameManager = gM;
            animator = GetComponent<Animator>();

            // A random value between 0 and 1 per pawn, so the pawn animations don't run in
            // lockstep.
            foreach(var pawnAnimator in pawnAnimators)
                pawnAnimator.SetFloat(offsetAnimatorParam, Random.Range(0f, 1f));
        }

        public void ButtonOpenCreditsPanel()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Listings are matched by reference to the given pawn. If none match, every image turns
        /// grey.
        /// </summary>
        public void OnCreditTeamEnter(Pawn pawn)
        {
            foreach (var developer in developerListings)
            {
                if (developer.developer == pawn)
                {
                    foreach (var image in developer.images)
                        image.color = Color.white;
                } 
                else
                {
                    foreach (var image in developer.images)
                        image.color = new Color(0.5f, 0.5f, 0.5f);
                }
            }
        }

        /// <summary>
        /// Restores all images to white, whichever pawn was highlighted.
        /// </summary>
        public void OnCreditTeamExit()
        {
            foreach (var developer in developerListings)
            {
                foreach (var image in developer.images)
                    image.color = Color.white;
            }
        }

        /// <summary>
        /// Needs the animator cached in Initialize. The panel stays active until HideCreditsPanel
        /// is called.
        /// </summary>
        public void ButtonCloseCreditsPanel()
        {
            animator.SetTrigger(hideAnimatorParam);
        }

        public void HideCreditsPanel()
        {
            gameObject.SetActive(false);
        }
    }
}
