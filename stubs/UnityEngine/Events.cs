// Stand-in for the Unity engine (UnityEngine.Events): the namespace scripts name with `using`; no events fire here. Not the real engine.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
