/*
 * A weapon with no behaviour beyond the base Weapon class.
 */
using GALMEZA.StandardExtensions;
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
  public class BaseballBat : Weapon
  {

  }
}
