/*
 * Card behaviour that, when used, calls ChangeQuestion on the GameManager's triviaHandler.
 */
using System;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.Logic.Cards
{
    [Serializable]
    public class ChangeQuestionCard : ICardBehaviour
    {
        public void UseCard(GameManager gM, Card card)
        {
            gM.triviaHandler.ChangeQuestion();
        }
    }
}
