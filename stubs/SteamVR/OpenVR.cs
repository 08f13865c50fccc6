// Stand-in for SteamVR's OpenVR API (Valve.VR): a headset whose activity level the host sets.
namespace Valve.VR
{
    public enum EDeviceActivityLevel
    {
        k_EDeviceActivityLevel_Unknown = -1,
        k_EDeviceActivityLevel_Idle = 0,
        k_EDeviceActivityLevel_UserInteraction = 1
    }

    public class CVRSystem
    {
        public EDeviceActivityLevel activityLevel = EDeviceActivityLevel.k_EDeviceActivityLevel_Unknown;

        public EDeviceActivityLevel GetTrackedDeviceActivityLevel(uint deviceIndex)
        {
            return activityLevel;
        }
    }

    public static class OpenVR
    {
        // null until the host plugs in a headset: OpenVR.System = new CVRSystem { activityLevel = ... }
        public static CVRSystem System;
    }
}
