/*
 * Three serializable question containers: a QuestionList asset whose entries pair a Category asset
 * with a Question, and UserQuestions, which holds credit name and URL strings plus plain
 * questions.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

namespace MideLix.VOTOV.Data
{
    [CreateAssetMenu(fileName = "New Question List", menuName = "VOTOV/Question List", order = 0)]
    public class QuestionList : SerializedScriptableObject
    {
        public List<QuestionListed> questionsListed = new List<QuestionListed>();
    }


    [System.Serializable]
    public class QuestionListed
    {
        public Category category;
        public Question question;
    }


    [System.Serializable]
    public class UserQuestions
    {
        public string creditsName;
        public string creditsURL;
        public List<Question> questions = new List<Question>();
    }

}
