/*
 * Starts a run when the start button is pressed, choosing between the play screen and the
 * tutorial.
 */
using UnityEngine;
using Synovik.Core;
using Synovik.Meta.Data;
using UIC;
using Synovik.UI.UILogic;
using UnityEngine.UI;

namespace UILogic
{
    public class UIGameStarter : ScreenLogicExtension
    {
        [SerializeField] private UnityEngine.UI.Button _startButton;
        [SerializeField] private UIPlaymodeBoosterPanel _playmodeBooster;
        [SerializeField] private UIScreen _playmode;
        [SerializeField] private UIScreen _tutorial;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _startButton.onClick.AddListener(StartGame);
        }

        /// <summary>
        /// Resets the booster panel if one is assigned. It then opens the play screen once the
        /// tutorial is passed or the world generator ignores it, and the tutorial screen otherwise.
        /// Only after that does it start the game.
        /// </summary>
        private void StartGame()
        {
            if (_playmodeBooster != null)
            {
                _playmodeBooster.NewGame();
            }

            if (ManagerSingleton<PlayerDataManager>.Instance.TutorialPassed || GameManager.WorldGenerator.IgnoreTutorial)
            {
                _playmode.ShowSelf();
            }
            else
            {
                _tutorial.ShowSelf();
            }

            GameManager.StartGame();
        }
    }
}
