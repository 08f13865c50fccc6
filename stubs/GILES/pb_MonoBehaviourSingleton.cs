// Stand-in for the GILES runtime level editor (GILES.pb_MonoBehaviourSingleton): one instance per type, found or created on demand.
using UnityEngine;

namespace GILES
{
    public class pb_MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T _instance;

        public static T instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>(true);
                    if (_instance == null)
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance == null)
                _instance = this as T;
        }
    }
}
