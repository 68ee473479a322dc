using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using GALMEZA.StandardExtensions;
using Synovik.Meta.Equipment;

namespace Synovik.Meta.Data
{
    /// <summary>
    /// The equipment the player owns; what is equipped is kept by each item.
    /// </summary>
    [Serializable]
    public class PlayerEquipmentData : ISerializable, IDeserializationCallback
    {
        #region Private Fields

        private readonly List<Synovik.Meta.Equipment.Equipment> ownedEquipment;

        #endregion

        #region Public Fields

        public IEnumerable<Synovik.Meta.Equipment.Equipment> OwnedEquipment => ownedEquipment;

        public Synovik.Meta.Equipment.Equipment CurrentSkin => Equipped(EquipmentInfo.EquipmentType.Skin);

        public Synovik.Meta.Equipment.Equipment CurrentMeleeWeapon => Equipped(EquipmentInfo.EquipmentType.MeleeWeapon);

        public event Action SkinChanged;
        public event Action WeaponsChanged;

        #endregion

        #region Constructor

        /// <summary>
        /// Owns the equipment marked owned by default, with a skin and a melee weapon equipped.
        /// </summary>
        public PlayerEquipmentData()
        {
            ownedEquipment = new List<Synovik.Meta.Equipment.Equipment>();
            AddDefaultEquipment();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Grants the item without equipping it; an item already owned is not added twice.
        /// </summary>
        public void AddEquipment(EquipmentInfo info)
        {
            if (ownedEquipment.Any(equipment => equipment.Data.InfoID == info.InfoID)) return;

            ownedEquipment.Add(info.GetInstance());
        }

        public void UnequipByType(EquipmentInfo.EquipmentType type, bool supressEquipmentCall)
        {
            foreach (var equipment in ownedEquipment.Where(equipment => equipment.IsEquipped && equipment.Data.EquipmentClass == type))
            {
                equipment.Unequip(supressEquipmentCall);
            }
        }

        public void CallEquipmentChanged(EquipmentInfo.EquipmentType type)
        {
            if (type == EquipmentInfo.EquipmentType.Skin)
                SkinChanged?.Invoke();
            else
                WeaponsChanged?.Invoke();
        }

        #endregion

        #region Private Methods

        private Synovik.Meta.Equipment.Equipment Equipped(EquipmentInfo.EquipmentType type)
        {
            return ownedEquipment.FirstOrDefault(equipment => equipment.IsEquipped && equipment.Data.EquipmentClass == type);
        }

        /// <summary>
        /// Also runs after a load, so equipment made owned by default later is granted too.
        /// </summary>
        private void AddDefaultEquipment()
        {
            if (MetaEntityManager.Instance == null) return;

            foreach (var info in MetaEntityManager.Instance.EquipmentData.Values.Where(info => info.OwnedByDefault))
            {
                AddEquipment(info);
            }

            EquipFirst(EquipmentInfo.EquipmentType.Skin);
            EquipFirst(EquipmentInfo.EquipmentType.MeleeWeapon);
        }

        private void EquipFirst(EquipmentInfo.EquipmentType type)
        {
            if (Equipped(type) != null) return;

            ownedEquipment.FirstOrDefault(equipment => equipment.Data.EquipmentClass == type)?.Equip(true);
        }

        #endregion

        #region Serialize

        protected PlayerEquipmentData(SerializationInfo info, StreamingContext context)
        {
            ownedEquipment = info.GetValue("OwnedEquipment", new List<Synovik.Meta.Equipment.Equipment>());
        }

        /// <summary>
        /// The saved items are complete only once the whole save is read.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            AddDefaultEquipment();
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("OwnedEquipment", ownedEquipment);
        }

        #endregion
    }
}
