/*
 * Serializable trivia question with its category as a plain string, one correct answer and any
 * incorrect answers.
 */
using System;
using UnityEngine;

namespace MideLix.VOTOV.Data
{
    [Serializable]
    public class Question
    {
        public string category;
        [TextArea] public string question;
        public string correctAnswer;
        public string[] incorrectAnswers = new string[] { };
    }
}
