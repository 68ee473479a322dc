/*
 * Base asset for purchasable power-ups, holding a localized name and description, an icon, a price
 * and a duration mode, and buying itself through the player data manager. Activate runs the
 * subclass effect and, for Temporal boosters, passes itself and duration to the runner's
 * DeactivateBoosterByTime. Deactivate runs the subclass reversal, so subclasses supply the effect
 * and its undo as a pair.
 */
using Synovik.Meta;
using Synovik.Meta.Data;
using GALMEZA.LanguageSystem;
using UnityEngine;

namespace Synovik.Core.Character.Boosters
{
    public abstract class Booster : ScriptableObject, IHasMetaID
    {
        public enum DurationType
        {
            OneTime,
            Temporal,
        }

        [SerializeField] private int ID;
        [SerializeField] private LanguageData _name;
        [SerializeField] private LanguageData _description;
        [SerializeField] private Sprite avatar;
        [SerializeField] private int price;

        [SerializeField] private DurationType durationType;
        [SerializeField] private float duration;

        public int InfoID => ID;

        public LanguageData Name => _name;
        public string       Description => _description.CurrentText;

        public Sprite Avatar => avatar;

        public DurationType DurationLogic => durationType;
        public float        Duration      => duration;

        public int Price => price;

        /// <summary>
        /// True when gold is at least the price, so 100 gold buys at price 100; false while the
        /// player data manager does not exist.
        /// </summary>
        public bool CanBuy => ManagerSingleton<PlayerDataManager>.IsInstantiated && !(ManagerSingleton<PlayerDataManager>.Instance.Gold < Price);

        public void Buy()
        {
            if (!CanBuy) return;

            if (ManagerSingleton<PlayerDataManager>.IsInstantiated)
            {
                // Adds one booster to the inventory, then subtracts the price from gold.
                ManagerSingleton<PlayerDataManager>.Instance.BoosterData.AddBooster(this, 1);
                ManagerSingleton<PlayerDataManager>.Instance.Gold -= Price;
            }
        }

        public void Activate(RunnerCharacter runner)
        {
            OnActivation();
            // OneTime boosters schedule nothing here.
            if (durationType == DurationType.Temporal) runner.DeactivateBoosterByTime(this, duration);
        }

        public void Deactivate(RunnerCharacter runner)
        {
            OnDeactivation();
        }

        protected abstract void OnActivation();
        protected abstract void OnDeactivation();
    }
}
