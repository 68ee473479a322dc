using UnityEngine;

namespace GALMEZA.Support
{
    ///<summary> Singleton pattern implementation </summary>
    ///
    ///<remarks>It's inheritable, just add keyword 'abstract' after 'Singleton'</remarks>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
	    private static T s_instance;
	    private static bool s_applicationIsQuitting = false;

		/// <summary>
		/// Base Awake() functionality. It makes Singleton to not destroy in LoadScene() 
		/// Yeah.. Just override Awake and add something
		/// </summary>
	    protected virtual void Awake()
	    {
			// Only root objects survive scene loads, so the whole GameObject is kept.
			Singleton<T>.DontDestroyOnLoad(gameObject);
	    }

		/// <summary> Singleton instance getter. One per game </summary>	
	    public static T Instance
	    {
	        get
	        {
                // Nothing here clears the flag. Once set, Instance returns null for the rest of
                // the session.
                if (s_applicationIsQuitting) {
                    Debug.LogError($"{typeof(T)} [Singleton] is already destroyed. Returning null. Please check HasInstance first before accessing instance in destructor.");
                    return default;
	            }
	            if (s_instance == null)
	            {
	                // Lookup order is the cached instance, then a scene search, then a new
	                // GameObject named after T.
	                s_instance = FindObjectOfType(typeof(T)) as T;

	                if (s_instance == null)
	                {
	                    Instantiate();
	                }
	            }
	            return s_instance;
	        }
	    }

		public static void Instantiate()
		{
			s_instance = new GameObject(typeof(T).FullName).AddComponent<T>();
		}

		// As for me "destroyed" is more comfortable than "not existed", so just invert it when needed(i.e. not destroyed).
	    public static bool HasInstance => !IsDestroyed;

		/// <summary> Know if Singleton is destroyed </summary>
	    public static bool IsDestroyed
	    {
	        get
	        {
	            // Unity's == treats destroyed objects as null, so a destroyed instance counts as
	            // absent.
	            if (s_instance == null)
	            {
	                return true;
	            }
	            return false;
	        }
	    }

	    /// <summary>
	    /// Destroying the instance sets the quitting flag as well, after which Instance returns
	    /// null.
	    /// </summary>
	    protected virtual void OnDestroy()
	    {
	        s_instance = null;
	        s_applicationIsQuitting = true;
	    }

	    protected virtual void OnApplicationQuit()
	    {
	        s_instance = null;
	        s_applicationIsQuitting = true;
	    }
	}
}
