using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace FluxCore
{
    /// <summary>
    /// The one component of type T. Instance finds it or makes it on a new GameObject kept across
    /// scenes; Inject (for the installers' FromMethod) makes it through a container so Awake sees
    /// injected fields, and injects an existing one again for each later context that binds it.
    /// </summary>
    public class SingletonComponent<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>(true);
                }

                if (_instance == null)
                {
                    var gameObject = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(gameObject);
                    _instance = gameObject.AddComponent<T>();
                }

                return _instance;
            }
        }

        /// <summary>
        /// The live instance if there is one, without making it.
        /// </summary>
        protected static T ExistingInstance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>(true);
                }

                return _instance;
            }
        }

        /// <summary>
        /// Made inactive, placed with the context (under the ProjectContext, or in the scene of the
        /// scene context), injected through context.Container, then activated. An existing one is
        /// injected again.
        /// </summary>
        public static T Inject(InjectContext context)
        {
            var existing = ExistingInstance;
            if (existing != null)
            {
                context.Container.Inject(existing);
                return existing;
            }

            var gameObject = new GameObject(typeof(T).Name);
            gameObject.SetActive(false);
            var projectContext = ProjectContext.Instance;
            if (projectContext != null && projectContext.Container == context.Container)
            {
                gameObject.transform.SetParent(projectContext.transform, false);
            }
            else
            {
                var sceneContext = FindObjectsOfType<SceneContext>(true).FirstOrDefault(c => c.Container == context.Container);
                if (sceneContext != null)
                {
                    SceneManager.MoveGameObjectToScene(gameObject, sceneContext.gameObject.scene);
                }
                else
                {
                    DontDestroyOnLoad(gameObject);
                }
            }

            _instance = gameObject.AddComponent<T>();
            context.Container.Inject(_instance);
            gameObject.SetActive(true);
            return _instance;
        }
    }
}
