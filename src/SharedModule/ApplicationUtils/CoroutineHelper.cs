using UnityEngine;
using Zenject;

namespace SharedModule.ApplicationUtils
{
    /// <summary>
    /// An empty MonoBehaviour that gives plain classes a place to call StartCoroutine.
    /// </summary>
    public class CoroutineHelper : MonoBehaviour, IInitializable
    {
        public void Initialize()
        {
        }
    }
}
