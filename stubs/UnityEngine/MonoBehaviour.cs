// Stand-in for the Unity engine (UnityEngine): MonoBehaviour with coroutines and Invoke. Not the real engine.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        // Started by name, so that StopCoroutine(name) can stop it.
        public Coroutine StartCoroutine(string methodName)
        {
            return Coroutines.StartByName(this, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.StopByName(this, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(routine);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        public void Invoke(string methodName, float time)
        {
            Coroutines.AddInvoke(this, methodName, time);
        }

    }
}
