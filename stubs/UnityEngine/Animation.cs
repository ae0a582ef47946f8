// Stand-in for the Unity engine (UnityEngine): Animation, AnimationState and AnimationClip. A clip plays in no time, so nothing is ever left playing; animation events come from the host. Not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }

    public class AnimationState
    {
        public float speed = 1f;
        public float time;

        public float length
        {
            get { return 0f; }
        }
    }

    public class Animation : Behaviour
    {
        // The default clip; null unless the scene or prefab gives one.
        public AnimationClip clip;

        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!states.TryGetValue(name, out state))
                {
                    state = new AnimationState();
                    states.Add(name, state);
                }
                return state;
            }
        }

        public bool isPlaying
        {
            get { return false; }
        }

        // Plays the default clip; false when there is none.
        public bool Play()
        {
            return clip != null;
        }

        public bool Play(string animation)
        {
            return true;
        }

        public void Stop()
        {
        }
    }
}
