using System.Collections.Generic;
using System.Linq;
using Synovik.Core.Character.Boosters;
using Synovik.Meta.Equipment;
using UnityEngine;

namespace Synovik.Meta.Economics
{
    /// <summary>
    /// The scene's shop: every weapon and skin of the game, the boosters and diamonds-for-gold deals
    /// on sale, and the lottery, ad reward and daily reward settings.
    /// </summary>
    public class Shop : MonoBehaviour
    {
        [SerializeField] private List<EquipmentInfo> weapons = new List<EquipmentInfo>();
        [SerializeField] private List<EquipmentInfo> skins = new List<EquipmentInfo>();
        [SerializeField] private List<Booster> boosters = new List<Booster>();
        [SerializeField] private List<DiamondsForGold> diamondsForGoldDeals = new List<DiamondsForGold>();

        [SerializeField] private Lottery lottery = new Lottery();
        [SerializeField] private AdReward adReward = new AdReward();
        [SerializeField] private DailyRewards dailyRewards = new DailyRewards();

        public List<EquipmentInfo> AllInGameWeapons => weapons;
        public List<EquipmentInfo> AllInGameSkins => skins;

        /// <summary>
        /// Only the items the player doesn't own yet are on sale.
        /// </summary>
        public IEnumerable<EquipmentInfo> AvailableWeapons => weapons.Where(weapon => !weapon.HasBeenBought);
        public IEnumerable<EquipmentInfo> AvailableSkins => skins.Where(skin => !skin.HasBeenBought);

        public IEnumerable<Booster> AvailableBoosters => boosters;

        public List<DiamondsForGold> DiamondsForGoldDeals => diamondsForGoldDeals;

        public Lottery Lottery => lottery;
        public AdReward AdReward => adReward;
        public DailyRewards DailyRewards => dailyRewards;
    }
}
