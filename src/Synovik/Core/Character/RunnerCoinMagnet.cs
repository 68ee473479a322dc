/*
 * Pulls nearby coins toward the character every frame while the magnet is on. ActivateMagnet sets
 * the IsMagnet flag and shows or hides the effect object at the same time. Update does the pull
 * only while that flag is set, so the flag is the only state the two share.
 */
using Synovik.Core.Props;
using Synovik.Core.Props.Enemies;
using Synovik.Core.Props.Obstacles;
using NaughtyAttributes;
using UnityEngine;

namespace Synovik.Core.Character
{
  public class RunnerCoinMagnet : MonoBehaviour
  {
    [Header("Attached components")]
    [SerializeField] private RunnerCharacter baseCharacter;
    [SerializeField] private LayerMask coinLayer;
    [SerializeField] private GameObject magnetEffect;

    [Header("Magnet settings")]
    [SerializeField] private float magnetRadius = 10f;
    [SerializeField] private float magnetSpeed = 35f;

    // Properties
    public bool IsMagnet { get; private set; }


    // Event functions
    private void Update()
    {
      if (IsMagnet)
      {
        UseMagnet();
      }
    }


    // Public functions
    public void ActivateMagnet(bool newState)
    {
      IsMagnet = newState;
      magnetEffect.SetActive(IsMagnet);
    }


    // Non-public functions
    private void UseMagnet()
    {
      // Only colliders on coinLayer within magnetRadius are returned. Objects without an active,
      // enabled Currency component are then skipped.
      var coins = Physics.OverlapSphere(transform.position, magnetRadius, coinLayer);
      foreach (var coin in coins)
      {
        var coinComponent = coin.GetComponent<Currency>();
        if (coinComponent != null && coinComponent.isActiveAndEnabled)
        {
          var _target = (transform.position - coinComponent.transform.position).normalized;
          // The direction is normalized, so each frame's step is magnetSpeed times deltaTime
          // whatever the distance. At speed 35 and 60 fps, a coin moves about 0.58 units a frame.
          coinComponent.transform.position += _target * Time.deltaTime * magnetSpeed;
        }
      }
    }
  }
}
