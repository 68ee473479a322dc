/*
 * Navigation controller that keeps a history stack of UIScreens. Awake numbers each screen by its
 * index in _screens and then initializes group elements; Start shows the default screen.
 * ShowScreen hides the current screen and pushes the new one, and Back pops one entry. Both update
 * group elements through CheckGroup and raise OnShowScreen with the id now shown. Hide clears the
 * stack without raising the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UIC
{
    [Serializable]
    public class IntEvent : UnityEngine.Events.UnityEvent<int> { }
    public class UICore : MonoBehaviour
    {
        /// <summary>
        /// Falls back to 0 when no default is assigned, so the first array entry serves as the
        /// default screen.
        /// </summary>
        private int _defaultScreenId => _defaultScreen != null? _defaultScreen.Id : 0;
        
        [SerializeField] private UIScreen _defaultScreen;
        
        /// <summary>
        /// A screen's id is its index here, so reordering this array changes every id used by
        /// ShowScreen and group elements.
        /// </summary>
        [SerializeField, HideInInspector] private UIScreen[] _screens = new UIScreen[0];
        [SerializeField] private ScreenGroupElement[] _groupElements;
        [SerializeField] private IntEvent _onShowScreen = new IntEvent();
        [SerializeField] private bool _controlLocked;

        /// <summary>
        /// Shown screens, with the last one current. A screen can appear more than once: navigating
        /// A, B, A leaves three entries.
        /// </summary>
        private List<UIScreen> _screenStack;

        /// <summary>
        /// Last() throws on an empty stack, which is the case after Hide until the next ShowScreen.
        /// </summary>
        public UIScreen CurrentScreen => _screenStack.Last();
        public UIScreen PrevScreen { get 
            { 
                // With fewer than two entries, the default screen is returned instead of a history
                // entry.
                if (_screenStack.Count < 2) 
                    return _screens[_defaultScreenId];
                else
                    return _screenStack[_screenStack.Count - 2];
            } }
        public IntEvent OnShowScreen { get => _onShowScreen; set => _onShowScreen = value; }

        private void Init()
        {
            _screenStack = new List<UIScreen>();
            // Screens are numbered before group elements initialize, because group elements read
            // these ids.
            for (int i = 0; i < _screens.Length; i++)
                _screens[i].Init(this, i);
            foreach (var element in _groupElements) {
                element.Init(this);
            }
        }

        private void Awake()
        {
            Init();
        }

        private void Start()
        {
            ShowScreen(_defaultScreenId);
        }

        public void ShowScreen(int screenID)
        {
            // -1 means no screen. Re-showing the current screen is ignored, so the same screen is
            // never stacked twice in a row.
            if (screenID == -1 || (_screenStack.Count != 0 && CurrentScreen.Id == screenID))
                return;

            if (_screenStack.Count != 0)
            {
                // The old screen hides before groups switch and before the new screen shows.
                _screenStack.Last().Hide();
                CheckGroup(_screenStack[_screenStack.Count - 1].Id, screenID);
                _screenStack.Add(_screens[screenID]);
                _screenStack.Last().Show();
            }
            else
            {
                // With an empty stack, -1 is passed as the previous id, which matches no screen
                // index.
                CheckGroup(-1, screenID);
                _screenStack.Add(_screens[screenID]);
                _screenStack.Last().Show();
            }
            _onShowScreen.Invoke(screenID);
        }

        public void ShowScreen(UIScreen screen)
        {
            ShowScreen(screen.Id);
        }

        public void Back()
        {
            // The root entry is never popped.
            if (_screenStack.Count <= 1)
                return;

            // Groups switch before the top screen hides, which is the opposite order from
            // ShowScreen.
            CheckGroup(_screenStack[_screenStack.Count - 1].Id, _screenStack[_screenStack.Count - 2].Id);
            _screenStack.Last().Hide();
            _screenStack.RemoveAt(_screenStack.Count - 1);
            _screenStack.Last().Show();
            _onShowScreen.Invoke(_screenStack.Last().Id);
        }

        /// <summary>
        /// Every stacked screen gets Hide, including screens already hidden deeper in the history,
        /// so each raises OnHide again. Active groups are hidden too, and the history is then
        /// dropped.
        /// </summary>
        public void Hide()
        {
            foreach (var screen in _screenStack)
                screen.Hide();
            foreach (var element in _groupElements) {
                if (element.Active)
                    element.Hide();
            }
            _screenStack = new List<UIScreen>();
        }

        public void ResetStack()
        {
            Hide();
            ShowScreen(_defaultScreenId);
        }

        /// <summary>
        /// A null screen logs a warning and falls back to the default screen.
        /// </summary>
        public void ResetStack(UIScreen screen)
        {
            Hide();
            if (screen != null)
                ShowScreen(screen);
            else
            {
                UICWarinigMessage("ResetStack(Null), maybe you should use ResetStack() instead?");
                ShowScreen(_defaultScreenId);
            }
        }

        /// <summary>
        /// A group is shown if the new screen depends on it; otherwise it is hidden when it is
        /// active or the previous screen depended on it. Example with a group of {2,3}: moving from
        /// 2 to 3 leaves it shown without calling Show again, and moving from 3 to 5 hides it.
        /// </summary>
        private void CheckGroup(int prevScreen, int newScreen)
        {
            foreach (var group in _groupElements) {
                if (group.DependentElements.Contains(newScreen)) {
                    if (group.Active == false)
                        group.Show();
                }
                else if (group.Active || group.DependentElements.Contains(prevScreen)) {
                    group.Hide();
                }
            }
        }

        public static void UICWarinigMessage(string message)
        {
            Debug.LogWarning($"<color=green>UIC:</color> {message}");
        }

        public static void UICWarinigMessage(string message, UnityEngine.Object go)
        {
            Debug.LogWarning($"<color=green>UIC:</color> {message}", go);
        }

        /// <summary>
        /// Also logged as a warning, with the same prefix.
        /// </summary>
        public static void UICMessage(string message)
        {
            Debug.LogWarning($"<color=green>UIC:</color> {message}");
        }
    }
}
