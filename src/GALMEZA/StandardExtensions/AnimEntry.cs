/*
 * Wraps an Animator parameter name and hashes it on first read, caching the result; the implicit
 * int conversion lets an AnimEntry pass where a hash is expected.
 */
using System;
using UnityEngine;

namespace GALMEZA.StandardExtensions {

	[Serializable]
	public class AnimEntry {
	    [SerializeField] private string name = null;
		private int hashID;
		private bool isInitialised = false;

		public string Name {
			get { return name; }
			
		}

		public int HashID {
			get { 
				if (!isInitialised) {
					Init ();
				}
				return hashID; 
			}
		}

	    public static implicit operator int(AnimEntry animEntry)
	    {
	        return animEntry.HashID;
	    }

		public void Init() {
			hashID = Animator.StringToHash (name);
			isInitialised = true;
		}

	}


}
