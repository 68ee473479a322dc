// Stands in for the mobile ads plugin's Advertisements class: consent and start are recorded; a rewarded video always plays and calls back true at once.
using UnityEngine;
using UnityEngine.Events;

public class Advertisements : MonoBehaviour
{
    private static Advertisements instance;

    public static Advertisements Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("Advertisements");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Advertisements>();
            }
            return instance;
        }
    }

    // Stand-in only: what the game told the plugin, for a test to read.
    public bool UserConsent { get; private set; }
    public bool IsInitialized { get; private set; }

    public void SetUserConsent(bool accept)
    {
        UserConsent = accept;
    }

    public void Initialize()
    {
        IsInitialized = true;
    }

    public void ShowRewardedVideo(UnityAction<bool> CompleteMethod)
    {
        CompleteMethod?.Invoke(true);
    }
}
