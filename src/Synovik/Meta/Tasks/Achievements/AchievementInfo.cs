/*
 * Task definition asset for achievements that always pays in diamonds and builds a new, already
 * subscribed Achievement on each GetInstance call.
 */
using UnityEngine;

namespace Synovik.Meta.Tasks.Achievements
{
    [CreateAssetMenu(fileName = "AchievementData", menuName = "Synovik/Tasks/Achievement data")]
    public class AchievementInfo : TaskInfo
    {
        public override PrizeType PrizeCurrency => PrizeType.Diamonds;

        public Achievement GetInstance()
        {
            return new Achievement(this);
        }
    }
}
