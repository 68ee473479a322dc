using System;

namespace Synovik.Core.Props.Obstacles
{
    /// <summary>
    /// What the runner must be doing to beat an enemy on contact: anything (Common), sliding,
    /// jumping, changing lanes, or just after a lane change.
    /// </summary>
    [Flags]
    public enum DestructionLogic
    {
        Common = 1,
        Sliding = 2,
        Jumping = 4,
        Swiping = 8,
        AfterSwiping = 16,
    }
}
