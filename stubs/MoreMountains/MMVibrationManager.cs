// Stand-in for the haptics asset's MMVibrationManager: prints the haptic instead of playing it.
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type, bool defaultToRegularVibrate = false) => Engine.Print("[haptic] " + type);

        public static void iOSInitializeHaptics() { }
    }
}
