// Stand-in for Simple Utility Template's Singleton_Template<T>: Instance is the scene's T, or a new one on its own GameObject that is kept across scene loads.
using UnityEngine;

namespace Simple_Utility_Template
{
    public class Singleton_Template<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null) instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
                return instance;
            }
        }
    }
}
