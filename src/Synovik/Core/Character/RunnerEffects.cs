/*
 * Plays the runner's particle and object effects. Awake puts the shared hit material back to its
 * default texture. Start subscribes to the global coin event and to the character's slide start
 * and stop events. The other effects are triggered by direct calls, and equipped weapons call
 * SetHitEffectTexture to swap in their own hit texture and restore the default afterwards.
 */
using System.Collections;
using UnityEngine;

namespace Synovik.Core.Character
{
  public class RunnerEffects : MonoBehaviour
  {
    [Header("Attached components")]
    [SerializeField] private RunnerCharacter baseCharacter;

    [Header("Effects")]
    [SerializeField] private ParticleSystem dustEffect;
    [SerializeField] private ParticleSystem longDustEffect;
    [SerializeField] private GameObject shieldEffect;

    [Header("Coin effect")]
    [SerializeField] private ParticleSystem coinEffect;
    [SerializeField] private float coinEffectDuration;

    [Header("Hit effect")]
    [SerializeField] private ParticleSystem hitEffect;
    [SerializeField] private ParticleSystem randomEffect;
    [SerializeField] private Material hitEffectMaterial;
    [SerializeField] private Texture hitEffectDefaultTexture;


    // Variables
    private readonly int mainTexID = Shader.PropertyToID("_MainTex");


    // Event functions
    private void Awake()
    {
      ResetHitEffectTexture();
    }


    private void Start()
    {
      GameManager.GameStatistics.CoinCollectedEvent += OnCoinCollected;
      // The long dust runs for the whole slide: it starts on Slided and stops on SlidingStopped.
      baseCharacter.Slided += PlayLongDustEffect;
      baseCharacter.SlidingStopped += StopPlayingLongDustEffect;
    }


    private void Update()
    {
    }


    // Public functions 
    public void PlayHitEffect()
    {
      hitEffect.Play();
    }

    public void ResetHitEffectTexture()
    {
      SetHitEffectTexture(hitEffectDefaultTexture, true);
    }

    public void SetHitEffectTexture(Texture texture, bool sheetAnimationEnabled)
    {
      // Particle modules are struct handles that write through to their system, so changing this
      // local copy does change randomEffect.
      var _textureSheetModule = randomEffect.textureSheetAnimation;
      _textureSheetModule.enabled = sheetAnimationEnabled;
      // The texture is set on the referenced material itself, so every renderer using
      // hitEffectMaterial shows it.
      hitEffectMaterial.SetTexture(mainTexID, texture);
    }


    public void PlayDustEffect()
    {
      dustEffect.Play();
    }


    public void PlayLongDustEffect()
    {
      longDustEffect.Play();
    }


    public void StopPlayingLongDustEffect()
    {
      longDustEffect.Stop();
    }


    public void ActivateShieldEffect(bool state)
    {
      shieldEffect.SetActive(state);
    }


    // Non-public functions
    private void OnCoinCollected()
    {
      // Each collected coin starts its own play-then-stop coroutine; these are neither cancelled
      // nor merged.
      StartCoroutine(CoinCollectEffect());
    }


    private IEnumerator CoinCollectEffect()
    {
      coinEffect.Play();
      yield return new WaitForSeconds(coinEffectDuration);
      coinEffect.Stop();
    }
  }
}
