// Stand-in for the Unity engine (UnityEngine): CanvasGroup. Only keeps its values. Not the real engine.

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
