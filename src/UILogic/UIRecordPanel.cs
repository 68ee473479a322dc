/*
 * Shows the player's rating as plain text each time the screen's UpdateUI runs.
 */
using Synovik.Meta.Data;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UIRecordPanel : ScreenLogicExtension
    {
        [SerializeField] private TextMeshProUGUI _record;

        public override void UpdateUI()
        {
            _record.text = ManagerSingleton<PlayerDataManager>.Instance.Rating.ToString();
        }
    }
}
