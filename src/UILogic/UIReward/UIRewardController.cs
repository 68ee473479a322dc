/*
 * Collects gold and diamonds from rewards and shows the container that fits the mix: mixed, gold
 * only or diamonds only. Each RegisterReward adds to the running totals and shows this screen.
 * Hide zeroes the totals and closes any open container.
 */
using Synovik.Meta.Chests;
using UnityEngine;
using Synovik.Core;
using Synovik.Meta.Data;
using UIC;
using UnityEngine.UI;


namespace UILogic.UIReward
{
    public class UIRewardController : ScreenLogicExtension
    {
        [SerializeField] private UIRewardContainer _goldContainer = null;
        [SerializeField] private UIRewardContainer _diamondsContainer = null;
        [SerializeField] private UIRewardContainer _mixedContainer = null;


        private int _gold = 0;
        private int _diamonds = 0;

        public int Gold { get { return _gold; } }
        public int Diamonds { get { return _diamonds; } }


        private Reward _reward;
        
        
        
        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _goldContainer.Init(this);
            _diamondsContainer.Init(this);
            _mixedContainer.Init(this);
        }

        public void RegisterReward(Reward reward)
        {
            if(reward == null)
            { DebugMsg("Reward is <color=red>NULL</color>");return; }
            
            RegisterReward(reward.Gold,reward.Diamonds);
        }

        /// <summary>
        /// Totals add up across calls until Hide: 20 gold and then 5 diamonds leave 20 and 5, so
        /// Show picks the mixed container.
        /// </summary>
        public void RegisterReward(int gold, int diamonds)
        {
            _gold += gold;
            _diamonds += diamonds;
            ShowSelf();
        }

        /// <summary>
        /// Time.timeScale is set to 1 because MonoBehaviour.Invoke counts scaled time and would not
        /// fire while time is stopped. _reward holds one pending reward, so a second call before
        /// the 0.4 s delay replaces it.
        /// </summary>
        public void RegisterWithDelay(Reward reward)
        {
            
            _reward = reward;
            Time.timeScale = 1;
            Invoke("RegisterRewardC", 0.4f);   
        }
        public void RegisterRewardC()
        {
            Time.timeScale = 1;
            RegisterReward(_reward);
        }
        
        public void RegisterReward(RewardPair reward)
        {
            RegisterReward(reward.gold, reward.diamonds);
        }
        
        
        public override void Show()
        {
            // Both totals at zero means there is nothing to show, so Core.ResetStack is called
            // instead. Any non-zero value, negative included, counts as present.
            if(_gold == 0 && _diamonds == 0)
            {
                Core.ResetStack();
                
                return;
            }
            
            if(_gold != 0 && _diamonds != 0)
            { _mixedContainer.Show();return; }
            
            if(_gold != 0)
            { _goldContainer.Show();return;}
            
            if(_diamonds != 0)
            { _diamondsContainer.Show(); return;}
        }

        public override void Hide()
        {
            _gold = 0;
            _diamonds = 0;

            if(_goldContainer.gameObject.activeSelf)
            _goldContainer.Hide();
            if(_diamondsContainer.gameObject.activeSelf)
            _diamondsContainer.Hide();
            if(_mixedContainer.gameObject.activeSelf)
            _mixedContainer.Hide();
        }
    }
}
