using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.PG.Services.Adverb
{
    /// <summary>
    /// Base of the rewarded-ad buttons: a click on the button beside it shows a rewarded video,
    /// and whether it was shown is handed to GetReward.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public abstract class RewardAdverbButton : MonoBehaviour
    {
        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(ShowAd);
            OnAwake();
        }

        protected virtual void OnAwake()
        {
        }

        private void ShowAd()
        {
            Advertisements.Instance.ShowRewardedVideo(GetReward);
        }

        protected virtual void GetReward(bool isShowned)
        {
        }
    }
}
