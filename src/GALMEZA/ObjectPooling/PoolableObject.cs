/*
 * Lets a prefab or any of its instances spawn and release objects through ObjectPool. On the
 * prefab the pool reference is empty, so Spawn looks the pool up by name and caches it; instances
 * get the reference when the pool creates them. Destroy returns the object to its pool, optionally
 * after a delay.
 */
using System.Collections;
using UnityEngine;

namespace GALMEZA.ObjectPooling {
	public class PoolableObject : MonoBehaviour {

		public ObjectPool ObjectPool { get; set; }

	    private Coroutine destroyCoroutine;

		public virtual PoolableObject Spawn() {
			return Spawn(Vector3.zero, null);
		}

		public virtual PoolableObject Spawn(Vector3 position) {
			return Spawn(position, Quaternion.identity, null);
		}

		public virtual PoolableObject Spawn(Vector3 position, Quaternion rotation) {
			return Spawn(position, rotation, null);
		}

	    public virtual PoolableObject Spawn(Vector3 position, Transform parent) {
	        return Spawn(position, Quaternion.identity, parent);
	    }

		public virtual PoolableObject Spawn(Vector3 position, Quaternion rotation, Transform parent) {
		    // Unity's null check is also true for a destroyed pool, so after DestroyAllPools a
		    // fresh pool is fetched.
		    if (!ObjectPool)
		    {
		        ObjectPool = ObjectPool.Pool(this);
		    }
		    return ObjectPool.GetObject(position, rotation, parent);
		}

        public virtual void Destroy() {
            if (!ObjectPool) {
                Debug.Log(GetType() + " pool doesn't work properly");
                ObjectPool = ObjectPool.Pool(this);
            }

            // Cancels a pending delayed Destroy so the object is not returned again later.
            if (destroyCoroutine != null)
                StopCoroutine(destroyCoroutine);

            ObjectPool.ReturnObject(this);
        }

        public virtual void Destroy(float time) {
            destroyCoroutine = StartCoroutine(DestroyWithDelay(time));
        }

		protected IEnumerator DestroyWithDelay(float time) {
			yield return new WaitForSeconds(time);
            Destroy();
		}
	}

}
