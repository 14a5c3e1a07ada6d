/*
 * Gives each type argument T one static Instance, which Awake sets from this object's T component
 * on the first object to wake while Instance is still null.
 */
using UnityEngine;

namespace Obdevia.Games.My90s
{
    /// <summary>
    /// Singleton
    /// </summary>
    /// <typeparam name="T">type of the singleton</typeparam>
    public class ISingleton<T> : MonoBehaviour
    {
        private static T _Instance;
        public static T Instance {
            get { return _Instance; }
            set { _Instance = value; }
        }

        private void Awake()
        {
            if(Instance == null)
            {
                Instance = GetComponent<T>();
            }
        }
    }
}
