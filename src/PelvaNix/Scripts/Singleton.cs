using Sirenix.OdinInspector;
using UnityEngine;

namespace PelvaNix.Scripts
{
    /// <summary>
    /// Clase base de la que extender los Singleton que podremos tener
    /// </summary>
    /// <typeparam name="T">Singleton a generar.</typeparam>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// Indica si la instancia ya está inicializada
        /// </summary>
        [HideInInspector]
        public bool m_initialized = false;
        /// <summary>
        /// Static fields are per closed generic type, so each Singleton&lt;T&gt; subclass has its
        /// own instance, lock and quitting flag.
        /// </summary>
        private static T _instance;
        //Para asegurarnos de que el singleton es único y su instancia tiene un candado
        private static object _lock = new object();
        //Para evitar problemas de instancias huérfanas
        private static bool applicationIsQuitting = false;
        [BoxGroup("Singleton")]
        [SerializeField]
        private bool m_persistentSingleton;
        /// <summary>
        /// A static copy of the Inspector flag, so that the static CheckForInstances knows whether
        /// to keep a created instance across scene loads.
        /// </summary>
        private static bool _persistent = false;

        /// <summary>
        /// Lazy lookup: an existing object in the scene is reused, and a new GameObject is created
        /// only when none is found. Returns null once a persistent instance has been destroyed.
        /// </summary>
        public static T Instance
        {
            get
            {
                //Controlamos hace que no se siga configurando y retornando instancias si la aplicación está destruyéndose
                if (applicationIsQuitting)
                {
                    Debug.LogWarning("[Singleton] Instance '" + typeof(T) + "' already destroyed on application quit. Won't create again - returning null.");
                    return null;
                }

                lock (_lock)
                {
                    if (_instance == null) //Comprueba la instancia
                    {
                        // Unity's overloaded == treats a destroyed instance as null, which also
                        // triggers a new search.
                        CheckForInstances();
                    }

                    return _instance;
                }

            }
        }

        /// <summary>
        /// A duplicate destroys itself and returns before _instance is set or OnAwake runs, so
        /// subclass setup belongs in OnAwake.
        /// </summary>
        private void Awake()
        {
            //Comprueba si el objeto está duplicado y en caso de estarlo lo destruye automaticamente
            if (CheckForDuplicatesAtInitialization())
            {
                return;
            }

            //La instancia es persistente si se ha marcado así el singleton
            _persistent = m_persistentSingleton;

            if (m_persistentSingleton)
            {
                Debug.LogWarning("SINGLETON -> Marcado como persistente el objeto " + name);
                DontDestroyOnLoad(gameObject);
            }

            //Creamos la instancia
            _instance = GetComponent<T>();
            OnAwake();
        }

        public void OnDestroy()
        {
            if (_persistent)
            {
                Debug.LogWarning("<color=#FFE188>[Singleton] Un singleton persistente de tipo " + typeof(T) + " se va a destruir</color>");
                // From here on, Instance returns null for this T for the rest of the run. Objects
                // torn down later therefore cannot spawn a new instance.
                applicationIsQuitting = true;
            }
        }

        protected virtual void OnAwake()
        {

        }

        /// <summary>
        ///  Si no tenemos el Singleton asignado por algún casual, buscamos 1, Si no lo tenemos,
        ///  lo creamos
        /// </summary>
        private static void CheckForInstances()
        {
            Debug.Log("<color=#FFE188>[Singleton] Se van a buscar instancias de tipo " + typeof(T) + " al ser el resultado nulo</color>");

            // Only active objects are found. The first one found is kept.
            T[] foundInstances = FindObjectsOfType<T>();
            int instanceCount = foundInstances.Length;

            if (instanceCount > 0)
            {
                _instance = foundInstances[0];
                Debug.LogWarning("[Singleton] Se encuentra una instancia de " + typeof(T));
                if (instanceCount > 1)
                {
                    Debug.LogWarning("[Singleton] Se ha detectado mas de una instancia de " + typeof(T) + " - Se eliminan los duplicados");
                    //Destruimos el excedente de instancias si tenemos más de 1
                    for (int i = 1; i < instanceCount; i++)
                    {
                        // Destroy is deferred to the end of the frame, so the duplicates still
                        // exist for the rest of this frame.
                        Destroy(foundInstances[i].gameObject);
                    }
                }
            }
            else
            {
                //Creamos una instancia al no encontrar si no hay
                GameObject singleton = new GameObject();
                _instance = singleton.AddComponent<T>();
                singleton.name = "(singleton) " + typeof(T);

                //Si la instancia es persistente se marca así.
                if (_persistent)
                {
                    // Reads the static flag, which stays false until an instance of T with
                    // m_persistentSingleton has run Awake.
                    DontDestroyOnLoad(singleton);
                }

                Debug.LogWarning("[Singleton] An instance of " + typeof(T) + " is needed in the scene, so '" + singleton + "' was created");
            }
        }

        //Chequea si el objeto excede de 1 en la escena, destruyéndose si eso está pasando
        private bool CheckForDuplicatesAtInitialization()
        {
            T[] foundInstances = FindObjectsOfType<T>();
            int instanceCount = foundInstances.Length;

            // An object destroys itself only if a different instance is already assigned. The
            // first object to wake while _instance is null becomes the instance.
            if (instanceCount > 1 && _instance != null && _instance != this)
            {
                Debug.LogWarning("[Singleton] Se destruye un duplicado de tipo " + typeof(T) + " al inicializarse en la escena");
                // Cleared so that this object's OnDestroy does not set applicationIsQuitting.
                _persistent = false;
                Destroy(gameObject);
                return true;
            }
            return false;
        }
    }
}
