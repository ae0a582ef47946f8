// Stand-in for the Unity engine (UnityEngine.Events): UnityAction, and the one-argument event a scroll view raises when
// its content moves (the listener the scene file would add). Not the real engine.
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        UnityAction<T0> listeners;

        public void AddListener(UnityAction<T0> call)
        {
            listeners += call;
        }

        public void Invoke(T0 arg0)
        {
            if (listeners != null)
            {
                listeners(arg0);
            }
        }
    }
}
