// Stand-in for UnityEngine's ParticleSystem (no particles: emission flag and colour are stored).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField]
        bool _emissionEnabled = true;
        [SerializeField]
        Color _startColor = Color.white;

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public Color startColor
        {
            get { return _startColor; }
            set { _startColor = value; }
        }

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void Emit(int count)
        {
        }

        // A handle on its system: setting a field through a copy changes the system, as in Unity.
        public struct EmissionModule
        {
            readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool enabled
            {
                get { return _system._emissionEnabled; }
                set { _system._emissionEnabled = value; }
            }
        }
    }
}
