using System;
using TMPro;
using UnityEngine;

namespace UILogic.Rewards
{
    /// <summary>
    /// One amount on the result screen: its text and the object shown or hidden with it.
    /// </summary>
    [Serializable]
    public class RewardIndicatorEntry
    {
        [SerializeField] private TextMeshProUGUI _text = null;
        [SerializeField] private GameObject _go = null;

        public TextMeshProUGUI Text => _text;
        public GameObject Go => _go;
    }
}
