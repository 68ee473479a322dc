/*
 * Builds the weapon or skin inventory from the Shop, with one UIInventoryContainer per item, and
 * keeps the scroll snap, the preview and the buy/equip button in step with the current selection.
 * A selection comes either from clicking a slot (Select, which also moves the scroll) or from the
 * scroll snap changing page (IDSelect). The single button buys an unbought item and then equips
 * it, or equips an owned one. EquipmentChanged then tells every slot to refresh its outline.
 */
using System;
using System.Collections.Generic;
using Synovik.Meta.Economics;
using Synovik.Core.Props;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Synovik.Meta.Equipment;
using Object = UnityEngine.Object;

namespace UILogic.Inventory
{
    public class UIInventoryController : ScreenLogicExtension
    {
        [Header("General setup")]
        [SerializeField] private Transform _containersParent = null;
        [SerializeField] private HorizontalScrollSnap _scrollController = null;
        [SerializeField] private UIInventoryContainer _containerPrefab = null;
        [SerializeField] private Shop _shop = null;
        /// <summary>
        /// Chooses the list: true reads Shop.AllInGameSkins and false reads AllInGameWeapons. True
        /// also hides the item info button in OnEnable.
        /// </summary>
        [SerializeField] private bool _skins = false;

        [Header("buy/equip")]
        [SerializeField] private Button _button = null;
        [SerializeField] private GameObject _equip = null;
        [SerializeField] private GameObject _buy = null;
        [SerializeField] private GameObject _selectedText = null;
        [SerializeField] private TextMeshProUGUI _price = null;
        [SerializeField] private TextMeshProUGUI _header = null;
        [SerializeField] private GameObject _goldIcon = null;
        [SerializeField] private GameObject _diamondsIcon = null;

        [Header("ItemInfo")]
        [SerializeField] private UIInventoryItemInfo _infoInvoker = null;

        [Header("Events")] 
        [SerializeField] private UnityEvent _onGoldPurchaseFailed = null;
        [SerializeField] private UnityEvent _onDiamonsPurchaseFailed = null;
        
        private UIInventoryContainer[] _containers;

        
        private UIInventoryContainer _selected;
        /// <summary>
        /// Exposes the selected slot's data to UIInventoryItemInfo; it reads _selected, so a
        /// selection must exist.
        /// </summary>
        public EquipmentInfo _selectedData
        {
            get { return _selected.Data; }
        }

        
        /// <summary>
        /// The slot whose item is equipped; OnEnable selects it in preference to the last
        /// selection.
        /// </summary>
        private UIInventoryContainer _equipped;
        
        
        /// <summary>
        /// Invoked directly in Equip; each container adds its UpdateOutline here in its Init.
        /// </summary>
        private Action _equipmentChanged;

        public Action EquipmentChanged
        {
            get { return _equipmentChanged; }
            set { _equipmentChanged = value; }
        }

        


        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _scrollController.OnSelectionPageChangedEvent.AddListener(IDSelect);
            _button.onClick.AddListener(ButtonHandler);

            // A shop set in the inspector wins; otherwise the scene is searched. Without a shop,
            // no containers are built.
            if (_shop == null)
            {
                _shop = FindObjectOfType<Shop>();    
            }
                
            if (_shop == null)
            {
                DebugMsg("<color=red>oh shit, I CANT FIND SHOP!</color>");
            }
            
            
            if (_shop != null)
            {
                FillContent();
            }
                
        }

        /// <summary>
        /// Slot i gets index i as its ID, so the container index, the child order under
        /// _containersParent and the scroll page all line up. The first item that is both bought
        /// and equipped becomes _equipped, and the first slot is the default selection.
        /// </summary>
        private void FillContent()
        {
            List<EquipmentInfo> content = _skins ? _shop.AllInGameSkins : _shop.AllInGameWeapons;
            _containers = new UIInventoryContainer[content.Count];
            
            for (int i = 0; i < content.Count; i++)
            {
                _containers[i] = Instantiate(_containerPrefab,_containersParent);
                _containers[i].Init(this, content[i], i);
                
                if(_equipped == null && content[i].HasBeenBought && content[i].Equipment.IsEquipped)
                    _equipped = _containers[i];
            }

            _selected = _containers[0];

        }

        /// <summary>
        /// The previous slot is deselected, other previews are hidden before this item's preview is
        /// shown, the header and buttons are redrawn, and only then is the scroll moved to the
        /// slot's ID. Scroll errors are logged rather than thrown, so the selection still takes
        /// effect.
        /// </summary>
        public void Select(UIInventoryContainer container)
        {
            if (_selected != null)
            {
                _selected.Deselect();
            }
                
            _selected = container;
            _selected.Data.Preview();
            
            PreviewManager.HideAll();
            PreviewManager.Preview(_selected.Data.PreviewObject);
            
            _header.text = _selected.Data.Name;
            
            UpdateUI();

            try
            {
                _scrollController.ChangePage(_selected.ID);
            }
            catch (Exception e)
            {
                DebugMsg(string.Format("Fuck, scroll controller error:\n<color=red>{0}</color> ", e));
            }
        }

        /// <summary>
        /// Listener for the scroll snap's page change, so id is the page index and maps straight to
        /// _containers[id]. It repeats Select's steps without calling ChangePage, since the scroll
        /// already sits on that page.
        /// </summary>
        public void IDSelect(int id)
        {
            UIInventoryContainer container = _containers[id];
            
            if (_selected != null)
            {
                _selected.Deselect();
            }
                
            _selected = container;
            _selected.Data.Preview();
            
            PreviewManager.HideAll();
            PreviewManager.Preview(_selected.Data.PreviewObject);
            
            _header.text = _selected.Data.Name;
            
            UpdateUI();

            
        }

        private void OnEnable()
        {
            if (_equipped != null)
            {
                Select(_equipped);
            }
            else
            {
                Select(_selected);
            }

            if (_infoInvoker != null)
            {
                _infoInvoker.gameObject.SetActive(!_skins);       
            }
        }

        public override void UpdateUI()
        {
            base.UpdateUI();

            if (_selected == null)
            {
                DebugMsg("null selected");
                return;
            }
            
            // There are three states. Bought and equipped shows the selected text. Bought but not
            // equipped shows the equip control. Not bought shows the buy control with the cost.
            if (_selected.Data.HasBeenBought)
            {
                if (_selected.Data.Equipment.IsEquipped)
                {   
                    _selectedText.SetActive(true);
                    _equip.SetActive(false);
                }
                else
                {
                    _selectedText.gameObject.SetActive(false);
                    _equip.SetActive(true);  
                }
                
                _buy.SetActive(false);
            }
            else
            {
                _selectedText.gameObject.SetActive(false);
                _equip.SetActive(false);
                _buy.SetActive(true);
                
                _price.text = _selected.Data.Cost.ToString();
                
                // ActiveSwitch gets the gold icon first for a Coin cost and the diamonds icon
                // first for any other currency.
                if(_selected.Data.Type == Currency.CurrencyType.Coin)
                    this.ActiveSwitch(_goldIcon, _diamondsIcon);
                else
                    this.ActiveSwitch(_diamondsIcon, _goldIcon);
            }
        }

        public override void Hide()
        {
            base.Hide();
            gameObject.SetActive(false);
            PreviewManager.HideAll();
        }

        private void ButtonHandler()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            if (_selected.Data.HasBeenBought)
            {
                Equip();
            }
            else
            {
                Buy();
            }
        }
        
        /// <summary>
        /// A successful purchase is equipped at once and the slot's lock is refreshed. A failed one
        /// raises the failure event of the item's currency: gold for Coin, diamonds for anything
        /// else. UpdateUI runs in both cases.
        /// </summary>
        private void Buy()
        {
            if (_selected.Data.CanBuy)
            {
                _selected.Data.Buy();
                Equip();
                _selected.UpdateUI();
            }
            else
            {
                if (_selected.Data.Type == Currency.CurrencyType.Coin)
                {
                    _onGoldPurchaseFailed.Invoke();
                }
                else
                {
                    _onDiamonsPurchaseFailed.Invoke();
                }
            }
            
            UpdateUI();
        }
        
        private void Equip()
        {
            // Buy reaches this method right after buying, so the bought check passes there too.
            // After Equip(false), EquipmentChanged makes every slot redraw its outline from its
            // item's current IsEquipped.
            if (_selected.Data.HasBeenBought)
            {
                _selected.Data.Equipment.Equip(false);
                _selected.UpdateUI();
                _equipped = _selected;
                _equipmentChanged();
                UpdateUI();
            }
        }
        
    }
}
