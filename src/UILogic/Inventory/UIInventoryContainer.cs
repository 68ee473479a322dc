/*
 * Represents one inventory slot for an equipment item. It shows the item's icon, a lock while the
 * item is unbought and an outline while it is equipped, and it forwards clicks to the owning
 * UIInventoryController.
 */
using UIC;
using UnityEngine;
using UnityEngine.UI;
using Synovik.Meta.Equipment;

namespace UILogic.Inventory
{
    public class UIInventoryContainer : UIContainer
    {
        [SerializeField] private Button _clickable = null;
        [SerializeField] private Image _background = null;
        [SerializeField] private Mask _outline = null;
        [SerializeField] private Image _outlineImg = null;
        [SerializeField] private GameObject _lock = null;

        private UIInventoryController _controller;
        private EquipmentInfo _data;
        private int _id;

        public EquipmentInfo Data
        {
            get { return _data; }
        }

        public int ID
        {
            get { return _id; }
        }

        /// <summary>
        /// Subscribes UpdateOutline to the controller's EquipmentChanged, so every slot redraws its
        /// outline whenever any item is equipped.
        /// </summary>
        public void Init(UIInventoryController controller, EquipmentInfo data)
        {
            _controller = controller;
            _data = data;

            _clickable.onClick.AddListener(Select);
            _controller.EquipmentChanged += UpdateOutline;
            
            _background.sprite = _data.Icon;
        }

        /// <summary>
        /// id is the slot's index in the controller's array, and it is the page number passed to
        /// the scroll snap when the slot is selected.
        /// </summary>
        public void Init(UIInventoryController controller, EquipmentInfo data, int id)
        {
            _id = id;
            Init(controller, data);
        }

        private void Select()
        {            
            _controller.Select(this);
        }

        public void Deselect()
        {
            
        }

        public override void UpdateUI()
        {
            _lock.gameObject.SetActive(!_data.HasBeenBought);
            UpdateOutline();
        }

        /// <summary>
        /// The outline and its image appear only when the item is both bought and equipped.
        /// </summary>
        private void UpdateOutline()
        {
            if (_data.HasBeenBought && _data.Equipment.IsEquipped)
            {
                _outline.enabled = true;
                _outlineImg.gameObject.SetActive(true);
                
            }
            else
            {
                _outline.enabled = false;
                _outlineImg.gameObject.SetActive(false);
            }
        }

        private void OnEnable()
        {
            UpdateUI();
        }

    }
}
