/*
 * Card behaviour that sets the dice to diceValue via boardMaster.ForceDiceValue; CanPerformCard
 * allows it only while GameState is RollDiceBoard or RollDiceTile.
 */
using System;
using UnityEngine;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.Logic.Cards
{
    [Serializable]
    public class DiceRollCard : ICardBehaviour
    {
        [SerializeField] int diceValue;

        public bool CanPerformCard(GameManager gM)
        {
            return gM.GameState == GameState.RollDiceBoard || gM.GameState == GameState.RollDiceTile;
        }

        public void UseCard(GameManager gM, Card card)
        {

            gM.boardMaster.ForceDiceValue(diceValue);
        }
    }
}
