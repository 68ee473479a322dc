/*
 * Recycles prefab instances through one pool per prefab, registered in a static dictionary keyed
 * by the prefab name plus " pool". Pool(prefab) creates a pool GameObject on first request, placed
 * under the runtime parent given to Init or else in a separate pool scene. GetObject hands out an
 * idle instance or instantiates a new one and tracks it as in use; ReturnObject deactivates it and
 * parks it under the pool as idle again.
 */
using GALMEZA.StandardExtensions;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GALMEZA.ObjectPooling {
	public class ObjectPool : MonoBehaviour {

		/// <summary>
		/// Idle, inactive instances ready to hand out; Size counts only these.
		/// </summary>
		private List<PoolableObject> objects;
		/// <summary>
		/// Instances handed out and not yet returned; DisableCurrentPool drains this list.
		/// </summary>
		private List<PoolableObject> inUse;

		private static GameObject runtimeParent = null;
		private static Dictionary<string, ObjectPool> pools;
	    private PoolableObject objectToSpawn;
		private static Scene poolScene;

		void Awake() {
			objects = new List<PoolableObject>();
			inUse = new List<PoolableObject>();
			
		}

		public int Size => objects.Count;

		public static void Init(GameObject runParent) {
			runtimeParent = runParent;
			pools = new Dictionary<string, ObjectPool>();
		}

		/// <summary>
		/// The pool scene is created only once; a later call keeps the first scene but replaces the
		/// registry with an empty one.
		/// </summary>
		public static void Init(string poolSceneName) {
			if (!poolScene.IsValid()) poolScene = SceneManager.CreateScene(poolSceneName);
			pools = new Dictionary<string, ObjectPool>();
		}


		public static ObjectPool Pool(string name) {
			// Sets up the pool scene lazily, so pools work without an explicit Init; an unknown
			// name returns null rather than creating a pool.
			if (pools == null) Init("PoolScene");

			if (!pools.ContainsKey(name)) {
				return null;
			} else {
				return pools[name].GetComponent<ObjectPool>();
			}
		}


		public static ObjectPool Pool(PoolableObject prefab) {
			string poolName = GetPoolName(prefab.name);

			if (pools == null) Init("PoolScene");

			ObjectPool pool;
			if (pools.ContainsKey(poolName)) {
				pool = pools[poolName];
			} else {
				// If there is no pool, create one
				pool = new GameObject(poolName).AddComponent<ObjectPool>();

				// AddComponent has already run the new pool's Awake, so its lists exist before the
				// prefab is assigned below.
				if (runtimeParent) pool.transform.SetParent(runtimeParent.transform);
				else SceneManager.MoveGameObjectToScene(pool.gameObject, poolScene);
				pool.objectToSpawn = prefab;
				pools.Add(poolName, pool);
			}

			return pool;
            

		}

		public PoolableObject GetObject(Vector3 position, Quaternion rotation, Transform parent) {
			PoolableObject obj;
			// Takes the last idle instance, e.g. with 3 idle it reuses index 2, so removal shifts
			// nothing; with none idle it instantiates a fresh one.
			int lastIndex = objects.Count - 1;
			if (lastIndex < 0) {
				obj = CreateObject(position, rotation, parent);

			} else {
				obj = objects[lastIndex];
                
				objects.RemoveAt(lastIndex);

				// A null parent means the pool's own transform.
				obj.transform.SetParent(parent ? parent : transform);
				obj.transform.SetPositionAndRotation(position, rotation);
				obj.gameObject.SetActive(true);
			}

            inUse.Add(obj);

			return obj;
		}

		private PoolableObject CreateObject(Vector3 position, Quaternion rotation, Transform parent) {
			// SetParent below keeps the world position and rotation given here.
			PoolableObject obj = Instantiate(objectToSpawn, position, rotation);

			obj.transform.SetParent(parent ? parent : transform);

			// Allow passing objectToSpawn to it, to return it back the its pool
			obj.ObjectPool = this;

			return obj;
		}


		public static string GetPoolName(string baseName) {
			return baseName + " pool";
		}

	    public void ReturnObject(PoolableObject obj) {
			// Deactivating also stops any coroutines running on the instance.
			obj.gameObject.SetActive(false);

			if (obj.transform.parent != transform) {
				obj.transform.SetParent(transform);
			}

			inUse.Remove(obj);
			objects.Add(obj);

		}

		public static void DestroyAllPools() {
			if (pools == null) return;
			// Destroying each pool's GameObject also destroys its pooled children; nulling the
			// registry makes the next Pool call set everything up again.
			foreach (var pool in pools) {
				pool.Value.DestroyPool();
			}
			pools = null;
		}

		public void DestroyPool() {
			objects = null;
			inUse = null;
			DestroyImmediate(gameObject);
		}

		// Disable all objects which are used in this pool (including it's children)
		public static void DisableAllPools() {
			foreach (var pool in pools) {
				pool.Value.DisableCurrentPool();
			}
		}

		public void DisableCurrentPool() {
			// ReturnObject removes the item from inUse, so the count drops each pass and index 0
			// is always the next one.
			while(inUse.Count != 0) {
				ReturnObject(inUse[0]);
			}
		}

		/// Capacity is an amount of objects to spawn before the object will use every of them and have to buffer new ones
		/// Default is 0, like capacity = unlimited
	    public int Capacity
	    {
	        get { return Size; }
	        set
	        {
	            if (value > 30)
	            {
	                Debug.Log("setting pool capacity higher than 30 is not recommended");
	            }
	            // Fills up to the target and never shrinks: with 3 idle and value 10, seven new
	            // instances are created and returned inactive; values of 3 or less do nothing. The
	            // warning above 30 does not stop the loop.
	            for (int i = Size; i < value; i++)
	            {
	                ReturnObject(CreateObject(Vector3.zero, Quaternion.identity, null));
	            }
	        }
	    }
		
	}
}
