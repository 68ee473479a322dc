/*
 * Variant slot that signals state only through a background sprite and the completed and fade
 * objects. UnFade routes to Fade, so both paths render the same way.
 */
using Synovik.Meta.Data;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.DailyReward
{
	public class TopDailyReward : DayliRewardContainer
	{
		[SerializeField] private Sprite _today;
		[SerializeField] private Sprite _regular;
		[SerializeField] private Image _background;

		protected override void Fade()
		{
			// The today background appears only on the current day while a reward is still
			// pending.
			_background.sprite = Controller.Shop.DailyRewards.CurrentDay == _id && Controller.Shop.DailyRewards.HasReward ? _today : _regular;

			_completed.gameObject.SetActive(Completed);
			FadeObject.SetActive(Completed);
		}

		protected override void UnFade()
		{
			Fade();
		}
	}
}
