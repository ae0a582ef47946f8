// Stand-in for the Unity engine (UnityEngine): ParticleSystem with its emission module. No particles are made, so a system is never alive. Not the real engine.

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool emissionEnabled = true;
        MinMaxCurve emissionRate = new MinMaxCurve(10f);

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }
        }

        // A view on the system: what is set here is set on the system.
        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }

            public MinMaxCurve rateOverTime
            {
                get { return system.emissionRate; }
                set { system.emissionRate = value; }
            }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public bool IsAlive()
        {
            return false;
        }
    }
}
