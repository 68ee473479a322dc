// Stands in for Unity's engine: UnityEngine.ParticleSystem; keeps whether it plays and its module switches, emits nothing.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private bool textureSheetAnimationEnabled;

        // A handle onto this system, as in Unity: setting a member of a copy changes the system.
        public TextureSheetAnimationModule textureSheetAnimation => new TextureSheetAnimationModule(this);

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public struct TextureSheetAnimationModule
        {
            private readonly ParticleSystem system;

            internal TextureSheetAnimationModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get => system.textureSheetAnimationEnabled;
                set => system.textureSheetAnimationEnabled = value;
            }
        }
    }
}
