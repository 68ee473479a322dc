/*
 * A weapon with no behaviour beyond the base Weapon class.
 */
using Synovik.Core.Props.Enemies;
using GALMEZA.StandardExtensions;
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
  public class Chainsaw : Weapon
  {

  }
}
