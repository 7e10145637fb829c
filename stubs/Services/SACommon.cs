// Stand-in for the Stan's Assets plug-in core (SA.Common.Pattern.Singleton, SA.Common.Models.Result): a plain stand-in.
using UnityEngine;

namespace SA.Common.Pattern
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));
                }
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }
    }
}

namespace SA.Common.Models
{
    public class Result
    {
        public Result(bool isSucceeded)
        {
            IsSucceeded = isSucceeded;
        }

        public bool IsSucceeded { get; }
    }
}
