/*
 * Keeps the board HUD in step with game events. It shows and hides the dice prompt as a roll
 * starts and ends, and on each depth change it refreshes the depth value and tooltip.
 */
using System.Text;
using UnityEngine;
using TMPro;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.UI
{
    public class BoardDisplay : MonoBehaviour
    {
        [Header("Roll the Dice!")]
        [SerializeField] private GameObject rollTheDiceButton;
        [SerializeField] private TextMeshProUGUI rollTheDiceText;

        [Header("Depth")]
        [SerializeField] private TextMeshProUGUI depthValueText;
        [Header("Depth")]
        [SerializeField] private TooltipBehaviour depthTooltip;

        private GameManager gameManager;
        private BoardMaster boardMaster;
        /// <summary>
        /// Must run once. A second call would subscribe the handlers again and run them twice per
        /// event.
        /// </summary>
        public void Initialize(GameManager gM)
        {
            gameManager = gM;
            boardMaster = gM.boardMaster;

            gameManager.ChangeDepthEvent += UpdateDepthCounter;
            boardMaster.StartDiceRollEvent += ShowDiceRollButton;
            boardMaster.EndDiceRollEvent += HideDiceRollButton;
        }

        public void ShowDiceRollButton(string message)
        {
            rollTheDiceButton.SetActive(true);
            rollTheDiceText.text = message;
        }

        public void HideDiceRollButton()
        {
            rollTheDiceButton.SetActive(false);
        }

        /// <summary>
        /// Wired to the prompt button. The board master starts the roll, and its end event hides
        /// the prompt.
        /// </summary>
        public void RollDiceButton()
        {
            boardMaster.RollTheDice();
        }

        /// <summary>
        /// The depth uses N0 grouping, so 1500 is shown as "1,500" in an en-US culture. The tooltip
        /// lists the coins gained and lost per answer at this depth.
        /// </summary>
        public void UpdateDepthCounter(int depth, int gainedCoins, int lostCoins)
        {
            depthValueText.text = string.Format("{0:N0}", depth);

            var sb = new StringBuilder();
            sb.Append("<b>At this depth:</b>\n");
            sb.Append(string.Format("<color=#00FE0D>You gain {0:N0} V-Coins for each correct answer.</color>\n", gainedCoins));
            // lostCoins is negated for display, so a value of -15 reads "You lose 15".
            sb.Append(string.Format("<color=#FE3D00>You lose {0:N0} V-Coins for each wrong answer.</color>\n", -lostCoins));
            depthTooltip.ChangeTooltipContents(null, sb.ToString());
        }
    }
}
