/*
 * On first use, Instance finds a loaded object of type T with FindObjectOfType and caches it; if
 * none exists it logs a warning, returns null and searches again next time.
 */
using UnityEngine;

namespace RE2Utility
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T instance;
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (T)FindObjectOfType(typeof(T));

                    if (instance == null)
                    {
                        Debug.LogWarning(typeof(T) + " singleton is null!");
                        return null;
                    }
                }
                return instance;
            }
        }
    }
}
