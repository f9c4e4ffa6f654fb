/*
 * Card behaviour that raises the trivia combo by the inspector-set value through
 * triviaHandler.IncreaseCombo.
 */
using System;
using UnityEngine;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.Logic.Cards
{
    [Serializable]
    public class ComboIncreaseCard : ICardBehaviour
    {
        [SerializeField] int value;

        public void UseCard(GameManager gM, Card card)
        {
            gM.triviaHandler.IncreaseCombo(value);
        }
    }
}
