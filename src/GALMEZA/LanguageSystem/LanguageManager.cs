/*
 * Holds the current language and change event as static state, usable without a scene instance;
 * Awake keeps the first instance and removes later ones' component.
 */
using UnityEngine;
using UnityEngine.Events;

namespace GALMEZA.LanguageSystem
{
	public class LanguageManager : MonoBehaviour
	{
		private static LanguageManager intance;

		public static UnityEvent OnLanguageChange = new UnityEvent ();

		private static LanguageEnum currentLanguage;

		public static LanguageEnum CurrentLanguage
		{
            get { return currentLanguage; }
			// Fires the event on every assignment, even when the value is unchanged.
			set 
			{
				currentLanguage = value;
				if(OnLanguageChange != null)
					OnLanguageChange.Invoke();
			}
		}

		void Awake()
		{
			if(intance == null)
			{
				intance = this;
				return;
			}
			Destroy (this);

		}
	}
}
