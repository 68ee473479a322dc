/*
 * On contact with the runner character, turns the character's WeaponAimer on or off according to
 * isEnabling, passing the InfoID of the assigned EquipmentInfo, and hides the optional visual.
 * OnEnable shows the visual again.
 */
using Synovik.Core.Character;
using Synovik.Meta.Equipment;
using UnityEngine;

namespace Synovik.Core.Props
{
    [RequireComponent(typeof(BoxCollider))]
    public class WeaponActivator : MonoBehaviour
    {
        [SerializeField] private BoxCollider attachedCollider;
        [SerializeField] private EquipmentInfo rangeWeapon;
        [SerializeField] private bool isEnabling;
        [SerializeField] private GameObject visual;

        private void OnEnable()
        {
            if (visual != null)
            {
                visual.SetActive(true);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            RunnerCharacter character = other.GetComponent<RunnerCharacter>();
            if (character != null)
            {
                    // With no rangeWeapon assigned, 0 is passed as the weapon ID.
                    character.WeaponAimer.SetActiveState(isEnabling, rangeWeapon == null ? 0 : rangeWeapon.InfoID);
                    if (visual != null)
                    {
                        // The visual stays hidden until the object is enabled again.
                        visual.SetActive(false);
                    }
            }
        }
    }
}
