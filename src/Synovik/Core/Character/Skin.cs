/*
 * Holds the parts of one character skin, so other code can reach its animator, sounds, material,
 * renderer and attachment bones through read-only properties. Equip and Unequip only switch the
 * skin's GameObject on or off.
 */
using Synovik.Audio;
using Synovik.Meta.Equipment;
using UnityEngine;


namespace Synovik.Core.Character
{
  public class Skin : MonoBehaviour
  {
    [SerializeField] private EquipmentInfo skinData;
    [SerializeField] private Animator skinAnimator;
    [SerializeField] private SkinSounds skinSounds;
    [SerializeField] private Material skinMaterial;
    [SerializeField] private Renderer skinRenderer;
    [SerializeField] private Transform handBone;
    [SerializeField] private Transform backBone;


    // Properties
    public EquipmentInfo SkinData => skinData;
    public Animator SkinAnimator => skinAnimator;
    public SkinSounds SkinSounds => skinSounds;
    public Material SkinMaterial => skinMaterial;
    public Renderer SkinRenderer => skinRenderer;
    public Transform HandBone => handBone;
    public Transform BackBone => backBone;


    // Public functions
    public void Equip()
    {
      gameObject.SetActive(true);
    }


    public void Unequip()
    {
      gameObject.SetActive(false);
    }


    // Animation events
    private void OnStep()
    {
      // Step animation events fire on the skin's own object, so this relays them to the player's
      // animation controller.
      GameManager.PlayerCharacter.RunnerAnimationController.OnStep();
    }
  }
}
