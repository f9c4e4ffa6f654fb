using UnityEngine;

/// <summary>
/// Class any Singleton script should inherit.
/// </summary>
/// <typeparam name="T">Your Singleton script name.</typeparam>
public abstract class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
{
    /// <summary>
    /// The first read after the cached object is destroyed searches the scene again, since a
    /// destroyed Unity object compares equal to null.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Object.FindObjectOfType<T>();
            }
            return instance;
        }
    }
    private static T instance;
}
