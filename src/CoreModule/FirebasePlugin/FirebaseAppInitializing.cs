/*
 * Runs the Firebase dependency check once, then tells every injected Firebase service the outcome.
 * The asynchronous check writes its result into two fields from its continuation. Meanwhile a
 * coroutine on the helper MonoBehaviour polls the completion flag every frame and makes the
 * service calls from the Unity frame loop.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase;
using SharedModule.ApplicationUtils;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace CoreModule.FirebasePlugin
{
    public class FirebaseAppInitializing : IInitializable
    {
        /// <summary>
        /// Holds every IFirebaseService bound in the container, such as the remote-config provider.
        /// Each one receives the same status once.
        /// </summary>
        private readonly List<IFirebaseService> firebaseServices;
        private readonly CoroutineHelper coroutineHelper;
        
        /// <summary>
        /// Set by the continuation just after status is written, and polled by Check.
        /// </summary>
        private bool isComplete;
        private bool status;
        
        public FirebaseAppInitializing(
            List<IFirebaseService> firebaseServices,
            CoroutineHelper coroutineHelper
        )
        {
            this.firebaseServices = firebaseServices;
            this.coroutineHelper = coroutineHelper;
        }

        public void Initialize()
        {
            // The coroutine starts before the check, so it is already waiting however long the
            // check takes.
            coroutineHelper.StartCoroutine(Check());
            StartService();
        }

        void StartService()
        {
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                // A faulted or cancelled check counts as unavailable, so the services are still
                // notified.
                var dependencyStatus = task.IsCompletedSuccessfully ? task.Result : DependencyStatus.UnavailableOther;

                status = dependencyStatus == DependencyStatus.Available;

                // Setting this ends the wait in Check, which then passes status to the services.
                isComplete = true;
                
                if (status)
                {
                    if (AppConstants.DevelopmentMode)
                        Debug.Log(ColorString.Paint(Color.magenta, "FirebaseAppInitializing", "init"));
                }
                else
                {
                    if (AppConstants.DevelopmentMode)
                        Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
                
            });
        }
        
        IEnumerator Check()
        {
            while (!isComplete)
            {
                yield return new WaitForEndOfFrame();
            }

            CallAllDependencyChecked();
        }

        void CallAllDependencyChecked()
        {
            foreach (var firebaseService in firebaseServices)
            {
                firebaseService.CheckAndFixDependencies(status);
            }
        }
    }
}
