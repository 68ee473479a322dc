/*
 * Screen extension that mirrors TasksDataManager.EventTasks into a pooled list of
 * UIEventsContainer rows under _tasksParent. Rows are cloned from the _container template as
 * needed and reused by index through SetData. When the task list shrinks, extra rows are
 * deactivated rather than destroyed. The extension also exposes the sprites and localized
 * completed caption that rows read.
 */
using System.Collections.Generic;
using Synovik.Meta.Data;
using UIC;
using UnityEngine;

namespace UILogic.Events
{
    public class UIEventsController : ScreenLogicExtension
    {
        [SerializeField] private UIEventsContainer _container;
        [SerializeField] private Transform _tasksParent;
        [SerializeField] private Sprite _gold;
        [SerializeField] private Sprite _diamonds;
        [SerializeField] private Sprite _skin;
        [SerializeField] private GALMEZA.LanguageSystem.LanguageData _completedText;

        private List<UIEventsContainer> _containers;

        public Sprite Gold => _gold;
        public Sprite Diamonds => _diamonds;
        public Sprite Skin => _skin;
        public string CompletedText => _completedText.CurrentText;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            // The pool must exist before the first UpdateUI, which runs here at Init, not at first
            // Show.
            _containers = new List<UIEventsContainer>();

            UpdateUI();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();

            // Runs to the larger of the task count and pool size. With 3 tasks and 5 rows, rows 0
            // to 2 are rebound and rows 3 and 4 hidden. With 6 tasks and 5 rows, five rows are
            // reused and one is created.
            for (int i = 0; i < TasksDataManager.Instance.EventTasks.Count || i < _containers.Count; i++)
            {
                if (TasksDataManager.Instance.EventTasks.Count > i)
                {
                    if (_containers.Count <= i)
                    {
                        // Rows are only created when the pool size equals i, so row i always
                        // corresponds to task i.
                        var container = Instantiate(_container, _tasksParent);
                        container.Init(this, TasksDataManager.Instance.EventTasks[i]);
                        // Init already redrew the row through SetData, so this is a second pass.
                        container.UpdateUI();
                        _containers.Add(container);
                        container.transform.SetAsLastSibling();
                    }
                    else if (_containers.Count > i)
                    {
                        // Reactivates a row hidden by an earlier, shorter list before rebinding
                        // it, since SetData does not change activation.
                        _containers[i].gameObject.SetActive(true);
                        _containers[i].SetData(TasksDataManager.Instance.EventTasks[i]);
                    }
                }
                else if (_containers.Count > i)
                    _containers[i].gameObject.SetActive(false);
            }
        }
    }
}
