using System;
using System.Runtime.Serialization;
using GALMEZA.StandardExtensions;
using Synovik.Meta.Data;

namespace Synovik.Meta.Tasks
{
    /// <summary>
    /// A levelled task; progress is the stat's rise since startingValue, and each level pays once.
    /// </summary>
    [Serializable]
    public abstract class Task : ISerializable
    {
        #region Protected Fields

        protected TaskInfo          _taskData;
        protected readonly int      startingValue;
        protected int               progressDiff;
        
        protected bool[]            rewardTaken;

        #endregion

        #region Public Fields

        public int CurrentLevel { get; protected set; }
        public int MaxLevel     => _taskData.PerLevelData.Length;
        public int Target       => CurrentLevel == MaxLevel ? -1 : _taskData.TaskData(CurrentLevel).Target;
        /// <summary>
        /// At max level this falls back to the last level's target so text can still show a number.
        /// </summary>
        public int LastTarget   => CurrentLevel == MaxLevel ? _taskData.TaskData(MaxLevel - 1).Target : _taskData.TaskData(CurrentLevel).Target;
        public int Reward
        {
            get
            {
                // This is the prize of the first level not taken, not the current level's prize.
                // For Skin tasks this value is used as an equipment ID.
                for (int i = 0; i < rewardTaken.Length; i++)
                {
                    if (!rewardTaken[i])
                    {
                        return _taskData.TaskData(i).Prize;
                    }
                }
                return 0;
            } 
        }

        /// <summary>
        /// The CurrentLevel check must come first, because indexing rewardTaken at MaxLevel would
        /// throw.
        /// </summary>
        public bool IsHasReward => CurrentLevel != MaxLevel && !rewardTaken[CurrentLevel] && TaskProgress >= Target;
        public virtual int TaskProgress  => _taskData.CurrentProgress() - startingValue;

        public event Action OnAchievementUpdate;

        #endregion

        #region Constructor

        public Task(TaskInfo data, int startingValue)
        {
            _taskData = data;
            rewardTaken = new bool[data.PerLevelData.Length];
            CurrentLevel = 0;
            this.startingValue = startingValue;
        }

        #endregion

        #region Public Methods

        public void ReceiveReward()
        {
            if (IsHasReward)
            {
                switch (_taskData.PrizeCurrency)
                {
                     case TaskInfo.PrizeType.Gold:

                        ManagerSingleton<PlayerDataManager>.Instance.Gold += _taskData.TaskData(CurrentLevel).Prize;
                         break;
                     case TaskInfo.PrizeType.Diamonds:

                        ManagerSingleton<PlayerDataManager>.Instance.Diamonds += _taskData.TaskData(CurrentLevel).Prize;
                         break;

                     case TaskInfo.PrizeType.Skin:

                         // The Reward property is read before rewardTaken is set below, so it
                         // still points at this level's prize.
                         var data = MetaEntityManager.Instance.EquipmentData[Reward];
                         if (!data.HasBeenBought)
                             ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.AddEquipment(data);
                         break;

                     default:
                         throw new ArgumentOutOfRangeException();
                 }

                // Adds this level's target to the offset of the claimed levels; only DayTask
                // subtracts it from progress.
                progressDiff += Target;
                rewardTaken[CurrentLevel] = true;
                CurrentLevel++;

                OnAchievementUpdate?.Invoke();
            }
        }

        #endregion

        #region Serialize
        
        protected Task(SerializationInfo info, StreamingContext context)
        {
            CurrentLevel = info.GetInt32("CurrentLevel", 0);
            startingValue = info.GetInt32("StartingValue", 0);
            // When the key is missing this falls back to five levels, which may not match the
            // asset's level count.
            rewardTaken = info.GetValue<bool[]>("RewardTaken", new bool[5]);
            progressDiff = info.GetInt32("ProgressDiff", 0);
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("CurrentLevel", CurrentLevel);
            info.AddValue("StartingValue", startingValue);
            info.AddValue("RewardTaken", rewardTaken);
            info.AddValue("ProgressDiff", progressDiff);
        }

        #endregion
    }
}
