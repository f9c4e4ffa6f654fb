/*
 * Content registry asset listing categories, built-in question lists, cards and pawns.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MideLix.VOTOV.Data
{
    [CreateAssetMenu(fileName = "New Database", menuName = "VOTOV/Database", order = 1000)]
    public class Database : ScriptableObject
    {
        [Header("Questions")]
        public List<Category> Categories = new List<Category>();
        public List<QuestionList> BuiltInQuestions = new List<QuestionList>();

        [Header("Cards")]
        public List<Card> Cards = new List<Card>();

        [Header("Pawns")]
        public List<Pawn> Pawns = new List<Pawn>();

        /// <summary>
        /// Linear search returning the first category whose key equals the argument exactly,
        /// case-sensitive, or null if none does.
        /// </summary>
        public Category GetCategory(string category)
        {
            return Categories.Find(x => x.key == category);
        }
    }
}
