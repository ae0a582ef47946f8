// Stand-in for the Unity engine (UnityEngine): Handheld, the device's vibration (printed). Not the real engine.
using System;

namespace UnityEngine
{
    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.WriteLine("Vibrate");
        }
    }
}
