/*
 * Models equippable items: EquipmentInfo assets hold the designer data and handle purchase with
 * the player's gold or diamonds, while Equipment instances track whether a bought item is worn.
 * Ownership lives in PlayerDataManager's EquipmentData, which Buy adds to and which HasBeenBought
 * and Equipment search by ID. Equipping first unequips the same equipment class through
 * EquipmentData, then notifies it of the change. Only the asset ID and equipped flag are
 * serialized, and the asset is found again through MetaEntityManager on load.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;
using Synovik.Meta.Data;
using GALMEZA.StandardExtensions;
using GALMEZA.LanguageSystem;
using NaughtyAttributes;
using static Synovik.Core.Props.Currency;
using System.Linq;
using GALMEZA.ObjectPooling;

namespace Synovik.Meta.Equipment
{
    [Serializable]
    public class Equipment : ISerializable
    {
        public readonly EquipmentInfo Data;

        public bool IsEquipped { get; private set; }
        
        public Equipment(EquipmentInfo info)
        {
            Data = info;
        }

        /// <summary>
        /// Other items of the same class are unequipped before this one's flag is set, so that
        /// sweep cannot clear it; the change call is skipped when the argument asks for it or when
        /// no PlayerDataManager exists.
        /// </summary>
        public void Equip(bool supressEquipmentCall  = false)
        {
            if (ManagerSingleton<PlayerDataManager>.IsInstantiated)
            {
                ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.UnequipByType(Data.EquipmentClass, true);
            }
            
            IsEquipped = true;

            if (ManagerSingleton<PlayerDataManager>.IsInstantiated && !supressEquipmentCall)
            {
                ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.CallEquipmentChanged(Data.EquipmentClass);
            }
        }

        public void Unequip(bool supressEquipmentCall = false)
        {
            IsEquipped = false;
            
            if (ManagerSingleton<PlayerDataManager>.IsInstantiated && !supressEquipmentCall)
            {
                ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.CallEquipmentChanged(Data.EquipmentClass);
            }
        }
        
        /// <summary>
        /// The item is resolved by its stored InfoID in MetaEntityManager's EquipmentData, so asset
        /// IDs must stay stable between saves.
        /// </summary>
        private Equipment(SerializationInfo info, StreamingContext context)
        {
            Data = MetaEntityManager.Instance.EquipmentData[info.GetValue("DataID", 0)];

            IsEquipped = info.GetBoolean("IsEquipped", false);
        }
            
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("DataID", Data.InfoID);
            info.AddValue("IsEquipped", IsEquipped);
        }
    }
    [CreateAssetMenu(menuName = "Synovik/Equipment/Equipment data", fileName = "EquipmentData")]
    public class EquipmentInfo : ScriptableObject, IHasMetaID
    {
        [SerializeField] private int ID;
        [SerializeField] private LanguageData _name;
        [SerializeField, ShowAssetPreview()] private Sprite _icon;
        [SerializeField] private EquipmentPreview previewObject;
        [SerializeField] private LanguageData description;
        [SerializeField] private EquipmentType equipmentType;
        /// <summary>
        /// The inspector slider limits rarity to 1 through 4.
        /// </summary>
        [SerializeField, Range(1, 4)] private int rarity;
        [SerializeField] private CurrencyType type;
        [SerializeField] private int cost;
        [SerializeField] private bool ownedByDefault;

        public enum EquipmentType
        {
            Skin,
            MeleeWeapon,
            RangeWeapon
        }

        public int InfoID => ID;

        public string Name => _name.CurrentText;

        public Sprite Icon => _icon;

        public EquipmentPreview PreviewObject => previewObject;

        public string Description => description.CurrentText;

        public EquipmentType EquipmentClass => equipmentType;

        public int Rarity => rarity;

        public int Cost => cost;

        public bool OwnedByDefault => ownedByDefault;

        /// <summary>
        /// Coin checks gold and Diamond checks diamonds; any other currency falls back to gold,
        /// matching Buy's default branch.
        /// </summary>
        public bool CanBuy
        {
            get
            {
                switch (type)
                {
                    case CurrencyType.Coin:
                        return ManagerSingleton<PlayerDataManager>.Instance.Gold >= cost;
                    case CurrencyType.Diamond:
                        return ManagerSingleton<PlayerDataManager>.Instance.Diamonds >= cost;
                }
                
                return ManagerSingleton<PlayerDataManager>.Instance.Gold >= cost;
            }
        }
        
        public bool HasBeenBought
        {
            get
            {
                // False whenever PlayerDataManager is not instantiated; otherwise owned items are
                // matched by asset ID.
                return ManagerSingleton<PlayerDataManager>.IsInstantiated && ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.OwnedEquipment.Select(equipment => equipment.Data.ID)
                    .Contains(ID);
            }
        }

        public Equipment Equipment
        {
            get
            {
                // Returns the owned Equipment for this asset, or null when it is not owned.
                if (!HasBeenBought || !ManagerSingleton<PlayerDataManager>.IsInstantiated) return null;

                return ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.OwnedEquipment.FirstOrDefault(equipment => equipment.Data.ID ==ID);
            }
        }

        public CurrencyType Type => type;

        /// <summary>
        /// Already owned assets return early, so a second Buy never charges twice; diamonds are
        /// spent only for Diamond, and gold for every other type.
        /// </summary>
        public void Buy()
        {
            if (HasBeenBought)
            {
                return;
            }
            
            switch (type)
            {
                case CurrencyType.Diamond:
                    ManagerSingleton<PlayerDataManager>.Instance.Diamonds -= cost;
                    break;
                default:
                    ManagerSingleton<PlayerDataManager>.Instance.Gold -= cost;
                    break;
            }

            ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.AddEquipment(this);
        }
        
        /// <summary>
        /// Creates a fresh, unequipped wrapper that is not added to the owned list.
        /// </summary>
        public Equipment GetInstance()
        {
            return new Equipment(this);
        }

        public void Preview()
        {
        }
    }
}
