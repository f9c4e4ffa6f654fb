/*
 * Lets the player cycle through every pawn in the global database, wrapping at both ends. Unlocked
 * pawns are shown normally and equipped on the player at once. Locked pawns appear as a black
 * silhouette named "???". Initialize must run before OpenPanel, because it caches the GameManager
 * and the player pawn that the other methods read.
 */
namespace MideLix.VOTOV.UI
{
	using UnityEngine;
	using UnityEngine.UI;
	using TMPro;
	using Singletons;
	using Data;
	using Logic;

	public class PawnPanel : MonoBehaviour
	{
		[Header("Components")]
		[SerializeField] private Image pawnImage;
		[SerializeField] private Image pawnShadowImage;
		[SerializeField] private TextMeshProUGUI pawnNameText;
		[SerializeField] private TextMeshProUGUI pawnsUnlockedText;

		private int currentPawn;
		private GameManager gameManager;
		private PlayerPawn playerPawn;

		public void Initialize(GameManager gM)
		{
			gameManager = gM;
			playerPawn = gM.boardMaster.playerPawn;
		}

		public void OpenPanel()
		{
			gameObject.SetActive(true);
			pawnsUnlockedText.text = $"Unlocked: {gameManager.pawns.Count}/{GlobalManager.Instance.Database.Pawns.Count}";
			// Browsing starts at the position of the currently equipped pawn in the database list.
			currentPawn = GlobalManager.Instance.Database.Pawns.IndexOf(playerPawn.equippedPawn);
			SetPawn();
		}

		public void ButtonPreviousPawn()
		{
			currentPawn--;

			// Wraps backwards: with 5 pawns, stepping back from index 0 lands on index 4.
			if (currentPawn < 0)
			{
				currentPawn = GlobalManager.Instance.Database.Pawns.Count - 1;
			}

			SetPawn();
		}

		public void ButtonNextPawn()
		{
			currentPawn++;

			// Wraps forwards: with 5 pawns, stepping on from index 4 returns to index 0.
			if (currentPawn > GlobalManager.Instance.Database.Pawns.Count - 1)
			{
				currentPawn = 0;
			}

			SetPawn();
		}

		public void SetPawn()
		{
			Pawn pawnToEquip = GlobalManager.Instance.Database.Pawns[currentPawn];
			bool pawnUnlocked = gameManager.pawns.Contains(pawnToEquip); // Is this pawn unlocked?

			// Set UI
			pawnImage.sprite = pawnToEquip.pawnSprite;
			pawnShadowImage.sprite = pawnToEquip.pawnShadow;
			pawnImage.color = pawnUnlocked ? Color.white : Color.black;
			pawnNameText.text = pawnUnlocked ? pawnToEquip.displayName : "???";

			if (!pawnUnlocked)
			{
				return; // Can't equip a pawn that wasn't unlocked previously
			}

			// Landing on an unlocked pawn equips it straight away; there is no separate confirm
			// step.
			playerPawn.EquipPawn(pawnToEquip);
		}

		public void ButtonTogglePanel()
        {
            // activeInHierarchy is also false when a parent is inactive, so in that case this
            // opens the panel.
            if(this.gameObject.activeInHierarchy)
            {
                ClosePanel();
                return;
            }

            OpenPanel();
        }

		public void ClosePanel() => gameObject.SetActive(false);
    }
}
