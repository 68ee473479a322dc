/*
 * Builds the day task list. It sorts the available day tasks by progress fraction and maps them by
 * index onto a pool of UITaskContainer instances, creating, reusing or hiding containers as
 * needed. It also exposes the currency sprites and the two reward events that every container
 * reads. Init creates the pool and builds once.
 */
using System.Collections.Generic;
using System.Linq;

using Synovik.Meta.Data;

using UIC;

using UnityEngine;
using UnityEngine.Events;

namespace UILogic {
    public class UITasksController : ScreenLogicExtension {
        [Header("General setup")]
        [SerializeField]
        private UITaskContainer _container;

        [SerializeField]
        private Transform _tasksParent;

        [SerializeField]
        private Sprite _gold;
        [SerializeField]
        private Sprite _diamonds;

        [SerializeField]
        private Sprite _skin;

        [Header("Events")]
        [SerializeField]
        private UnityEvent _onGetReward;
        [SerializeField]
        private UnityEvent _onGetLastReward;

        private List<UITaskContainer> _containers;

        public UnityEvent OnGetReward => _onGetReward;
        public UnityEvent OnGetLastReward => _onGetLastReward;

        public Sprite Gold => _gold;
        public Sprite Skin => _skin;
        public Sprite Diamonds => _diamonds;

        public override void Init(UIScreen screen) {
            base.Init(screen);

            _containers = new List<UITaskContainer>();

            UpdateUI();
        }

        public override void UpdateUI() {
            base.UpdateUI();

            // Tasks closest to completion come first. For example, 4 of 5 (0.8) sorts before 1 of
            // 4 (0.25). UITaskContainer.SetData then moves finished tasks to the end of the
            // siblings, so the on-screen order can differ from this order.
            var availableTasks = new List<Synovik.Meta.Tasks.DayTasks.DayTask>(ManagerSingleton<TasksDataManager>.Instance.AvailableDayTasks.OrderByDescending((daytask) => (float)daytask.TaskProgress / daytask.Target));

            // The loop runs up to the larger of the task count and the pool size, so it covers
            // both new tasks and leftover containers.
            for (int a = 0; a < availableTasks.Count || a < _containers.Count; a++) {
                if (availableTasks.Count > a) {
                    if (_containers.Count <= a) {
                        var container = Instantiate(_container, _tasksParent);
                        container.Init(this, availableTasks[a]);
                        container.UpdateUI();
                        _containers.Add(container);

                        // New containers are appended at the end so that their position follows
                        // creation order.
                        container.transform.SetAsLastSibling();
                        _containers[a].transform.SetAsLastSibling();
                    } else if (_containers.Count > a) {
                        _containers[a].gameObject.SetActive(true);
                        _containers[a].SetData(availableTasks[a]);
                    }
                } else if (_containers.Count > a) {
                    // Leftover containers are deactivated but kept, and are reactivated when more
                    // tasks appear.
                    _containers[a].gameObject.SetActive(false);
                }
            }

        }
    }
}
