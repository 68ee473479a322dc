/*
 * A ranged weapon with limited ammo. Equipping refills ammo to defaultNumberOfBullets and
 * subscribes to the aimer's ShotMade, which fires onShotEvent. MakeShot switches the runner's
 * shooting state on for shotDelay. Shoot runs a timed burst: it hides the melee weapon, spawns
 * pooled bullets while spending ammo, then swaps the weapons back. AmountOfBulletsChanged is
 * raised on every ammo change.
 */
using Synovik.Core.Character.Boosters;
using GALMEZA.StandardExtensions;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Synovik.Core.Character.Weapons
{
  public class RangeWeapon : Weapon
  {
    [SerializeField] private float hideMeleeDelay = 0.2f;
    [SerializeField] private float preShotDelay = 0.2f;
    [SerializeField] private float hideRangeDelay = 0.2f;
    [SerializeField] private float afterShotDelay = 0.2f;
    [SerializeField] private int bulletsPerShot = 1;
    [SerializeField] private float shotDelay = 0.1f;
    [SerializeField] private Booster bulletBooster;
    [SerializeField] private Bullet bullet;
    [SerializeField] private int defaultNumberOfBullets;
    [SerializeField] private Sprite _bulletIcon;

    [SerializeField] private UnityEvent onShotEvent;
    [SerializeField] private UnityEvent onShotFinished;

    // Variables
    private bool isShooting;


    // Events
    public event System.Action AmountOfBulletsChanged;


    // Properties
    public Sprite BulletIcon => _bulletIcon;
    public bool CanShoot => AvailableAmmo > 0 && GameManager.PlayerCharacter.IsRunning;
    public int MaxAvailableAmmo => defaultNumberOfBullets;
    public int AvailableAmmo { get; private set; }


    // Public functions
    public void AddBullets(int amount)
    {
      // Ammo is clamped to 0..MaxAvailableAmmo: with a maximum of 10 and 8 left, adding 5 gives
      // 10.
      AvailableAmmo = Mathf.Clamp(AvailableAmmo + amount, 0, MaxAvailableAmmo);
      AmountOfBulletsChanged?.Invoke();
    }


    public void AddBullets()
    {
      // Adds half the maximum, rounded down by integer division, so a maximum of 7 adds 3.
      AddBullets(MaxAvailableAmmo / 2);
    }


    // Non-public functions
    protected override void OnEquip()
    {
      // The base OnEquip is not called, so this weapon has no zombie counter or hit-event links.
      // Ammo is refilled and isShooting is cleared for a fresh start.
      GameManager.PlayerCharacter.WeaponAimer.ShotMade += OnShotMade;
      AvailableAmmo = defaultNumberOfBullets;
      AmountOfBulletsChanged?.Invoke();
      isShooting = false;
    }

    protected override void OnUnequip()
    {
      GameManager.PlayerCharacter.WeaponAimer.ShotMade -= OnShotMade;
    }

    private void OnShotMade()
    {
      onShotEvent.Invoke();
    }

    protected virtual void Shoot()
    {
      // isShooting blocks a new burst until the current one has swapped the weapons back.
      if (CanShoot && !isShooting)
      {
        StartCoroutine(ShootCoroutine());
      }
    }


    public void MakeShot()
    {
      StartCoroutine(NewShotCoroutine());
    }


    private IEnumerator NewShotCoroutine()
    {
      GameManager.PlayerCharacter.ShootingChanged(true);
      yield return new WaitForSeconds(shotDelay);
      GameManager.PlayerCharacter.ShootingChanged(false);
    }


    private IEnumerator ShootCoroutine()
    {
      isShooting = true;

      GameManager.PlayerCharacter.ShootingChanged(true);

      yield return new WaitForSeconds(hideMeleeDelay);
      GameManager.PlayerCharacter.SwapWeaponPositions(false);

      // Waits only the remainder, so the first bullet leaves preShotDelay after the burst starts;
      // with both delays at 0.2, there is no extra wait.
      yield return new WaitForSeconds(preShotDelay - hideMeleeDelay);

      // A burst never spends more ammo than is left: 3 bullets per shot with 2 in stock fires 2,
      // each followed by shotDelay.
      var shootCount = Mathf.Min(bulletsPerShot, AvailableAmmo);
      for (var i = 0; i < shootCount; i++)
      {
        bullet.Spawn(transform.position);
        AvailableAmmo--;
        AmountOfBulletsChanged?.Invoke();

        yield return new WaitForSeconds(shotDelay);
      }

      GameManager.PlayerCharacter.ShootingChanged(false);

      yield return new WaitForSeconds(hideRangeDelay);
      GameManager.PlayerCharacter.SwapWeaponPositions(true);

      isShooting = false;
    }
  }
}
