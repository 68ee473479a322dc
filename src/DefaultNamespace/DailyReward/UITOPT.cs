/*
 * Tints a row of mesh parts by the daily prize counter. Each part whose index is below
 * ShopDataManager's CurrentDailyPrizeCounter gets the regular material, and the rest get the fade
 * material.
 */
using Synovik.Meta.Data;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.DailyReward
{
	public class UITOPT : ScreenLogicExtension
	{
		[SerializeField] private MeshRenderer[] _parts;
		[SerializeField] private DailyRewardController _controller;
		[SerializeField] private Material _fadeMat;
		[SerializeField] private Material _regularMat;

		public override void Init(UIScreen screen)
		{
			base.Init(screen);

			if (_controller == null) _controller = FindObjectOfType<DailyRewardController>();
			if (_controller == null) DebugMsg("NULL controller");
		}

		public override void UpdateUI()
		{
			for (int i = 0; i < _parts.Length; i++)
			{
				// For example, a counter of 2 with five parts leaves parts 0 and 1 regular and
				// fades parts 2 to 4.
				_parts[i].material = i < ManagerSingleton<ShopDataManager>.Instance.CurrentDailyPrizeCounter ? _regularMat : _fadeMat;
			}
		}
	}
}
