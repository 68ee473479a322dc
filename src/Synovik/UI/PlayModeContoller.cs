/*
 * Keeps the play-mode coin counter and health icons in step with game events once Init subscribes
 * to GameStatistics and PlayerCharacter.
 */
using static Synovik.Core.GameManager;
using UnityEngine;
using UnityEngine.UI;

namespace Synovik.UI
{
    public class PlayModeContoller : MonoBehaviour
    {
        [SerializeField] private Text coinAmount;

        [SerializeField] private GameObject[] healthImages;

        public void Init()
        {
            GameStatistics.CoinCollectedEvent += UpdateCoins;
            PlayerCharacter.DamageTaken += SetHealth;
        }
        
        private void UpdateCoins()
        {
            coinAmount.text = GameStatistics.CoinsPicked.ToString();
        }

        private void SetHealth()
        {
            var showedHealth = PlayerCharacter.NumberOfLives;
            // The health display needs exactly three icons. Icon i is shown while i is below lives
            // minus one, so 3 lives show two icons and 1 life shows none.
            if (healthImages.Length != 3)
                return;
            for (var i = 0; i < 3; i++)
                healthImages[i].SetActive(i < showedHealth-1);
        }
    }
}
