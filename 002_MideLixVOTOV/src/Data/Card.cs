/*
 * Card asset made from the VOTOV/Card menu, holding display data, a cost, a CardScope of Board,
 * DiceRoll or Trivia, and the ICardBehaviour effects it carries.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using MideLix.VOTOV.Logic.Cards;

namespace MideLix.VOTOV.Data
{
    [CreateAssetMenu(fileName = "New Card", menuName = "VOTOV/Card", order = 150)]
    public class Card : SerializedScriptableObject
    {
        [Header("Key")]
        public string key;
        public Sprite icon;
        public Sprite frame;

        [TextArea] public string description;
        public int cost;

        [Header("Card Scope")]
        public CardScope cardScope;

        /// <summary>
        /// Odin's SerializedScriptableObject base lets this interface-typed list be serialized.
        /// </summary>
        [Header("Card Behaviours")]
        public List<ICardBehaviour> cardBehaviours = new List<ICardBehaviour>();
    }

    public enum CardScope
    {
        Board,
        DiceRoll,
        Trivia
    }
}
