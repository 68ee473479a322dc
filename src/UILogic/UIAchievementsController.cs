/*
 * Keeps a pool of achievement rows in step with TasksDataManager's viewable achievements. UpdateUI
 * sorts the achievements by progress ratio, highest first, then walks up to the larger of the data
 * count and the pool size. Extra achievements get new rows instantiated under _tasksParent, and
 * existing rows are reactivated and rebound. Rows beyond the data count are hidden rather than
 * destroyed. Rows read the currency sprites and raise the two events through this controller.
 */
using System.Collections.Generic;
using System.Linq;
using Synovik.Meta.Data;
using Synovik.Meta.Tasks.Achievements;
using UIC;
using UnityEngine;
using UnityEngine.Events;

namespace UILogic
{
    public class UIAchievementsController : ScreenLogicExtension
    {
        [Header("General setup")]
        [SerializeField] private UIAchievementsContainer _container;
        [SerializeField] private Transform _tasksParent;
        [SerializeField] private Sprite _gold;
        [SerializeField] private Sprite _diamonds;
        [SerializeField] private Sprite _skin;

        [Header("Events")]
        [SerializeField] private UnityEvent _onCollect;
        [SerializeField] private UnityEvent _onLastCollect;

        private List<UIAchievementsContainer> _containers;

        public UnityEvent OnCollect => _onCollect;
        public UnityEvent OnLastCollect => _onLastCollect;
        public Sprite Gold => _gold;
        public Sprite Diamonds => _diamonds;
        public Sprite Skin => _skin;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            // The pool must exist before UpdateUI, which reads its Count.
            _containers = new List<UIAchievementsContainer>();
            UpdateUI();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            
            // The float cast keeps the ratio fractional, so 5 of 10 (0.5) sorts ahead of 1 of 4
            // (0.25).
            List<Achievement> data = new List<Achievement>(ManagerSingleton<TasksDataManager>.Instance.ViewableAchievements.OrderByDescending(achievement => (float)achievement.TaskProgress / achievement.Target));
            // For example, 3 achievements and 5 pooled rows rebind rows 0 to 2 and hide rows 3 and
            // 4.
            for (int i = 0; i < data.Count || i < _containers.Count; i++)
            {
                if (data.Count > i)
                {
                    if (_containers.Count <= i)
                    {
                        // A new row is created only when the loop index reaches the pool size, so
                        // it is appended at index i.
                        UIAchievementsContainer container = Instantiate(_container, _tasksParent);
                        container.Init(this, data[i]);
                        container.UpdateUI();
                        _containers.Add(container);
                        
                        container.transform.SetAsLastSibling();
                        _containers[i].transform.SetAsLastSibling();
                    }
                    else if (_containers.Count > i)
                    {
                        
                        _containers[i].gameObject.SetActive(true);
                        _containers[i].SetData(data[i]);
                    }
                }
                else if (_containers.Count > i) _containers[i].gameObject.SetActive(false);
            }
        }
    }
}
