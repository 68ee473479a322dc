/*
 * Counts coins while equipped; when the count reaches requiredCoins, it credits one extra coin
 * through the game statistics.
 */
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
  public class Shovel : Weapon
  {
    [SerializeField] private int requiredCoins;

    private int currentCoins = 0;
    public int RequiredCoinsTotal => requiredCoins;
    public int CurrentCoinsCounter => Mathf.Clamp(currentCoins, 0, requiredCoins);


    protected override void OnEquip()
    {
      GameManager.GameStatistics.CoinCollectedEvent += OnCoinFound;
      currentCoins = 0;
    }


    protected override void OnUnequip()
    {
      GameManager.GameStatistics.CoinCollectedEvent -= OnCoinFound;
    }


    private void OnCoinFound()
    {
      currentCoins++;
      if (currentCoins >= requiredCoins)
      {
        // The count restarts below zero, and CurrentCoinsCounter clamps it to 0. With
        // requiredCoins 5, the fifth coin triggers this.
        currentCoins = -1;
        GameManager.GameStatistics.CoinCollected();
      }
    }
  }
}
