using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Helpers;

namespace MideLix.VOTOV.Singletons
{
    /// <summary>
    /// Kept across scenes: holds the database, the questions from the trivia server and the cursor,
    /// plays interface sounds and changes scenes.
    /// </summary>
    public class GlobalManager : SingletonBehaviour<GlobalManager>
    {
        [Header("Database")]
        public Database Database;

        [Header("Trivia Server")]
        [SerializeField] private string serverURL;
        /// <summary>
        /// Null while the server's questions can't be had.
        /// </summary>
        public UserQuestions serverQuestions;

        [Header("Audio")]
        [SerializeField] private AudioSource audioSource;

        /// <summary>
        /// The cursor under the global manager; null once the manager is gone.
        /// </summary>
        public static GameCursor Cursor => Instance ? Instance.GetComponentInChildren<GameCursor>() : null;

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Fetches the server questions once, before the game scene indexes its questions.
        /// </summary>
        private IEnumerator Start()
        {
            using (UnityWebRequest request = UnityWebRequest.Get(serverURL))
            {
                yield return request.SendWebRequest();

                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debug.Log($"No questions from the trivia server: {request.error}");
                    yield break;
                }

                try
                {
                    serverQuestions = JsonConvert.DeserializeObject<UserQuestions>(request.downloadHandler.text);
                }
                catch (JsonException)
                {
                    Debug.Log("The trivia server's questions could not be read!");
                }
            }
        }

        public void PlayAudioClip(AudioClip clip)
        {
            audioSource.PlayOneShot(clip);
        }

        /// <summary>
        /// Loads the scene after the given delay in milliseconds.
        /// </summary>
        public void ChangeScene(string sceneName, int delay)
        {
            StartCoroutine(ChangeSceneRoutine());

            IEnumerator ChangeSceneRoutine()
            {
                yield return new WaitForSecondsRealtime(delay / 1000f);
                SceneManager.LoadScene(sceneName);
            }
        }

        public static void OpenURL(string url)
        {
            Application.OpenURL(url);
        }

        public void QuitGame()
        {
            Application.Quit();
        }
    }
}
