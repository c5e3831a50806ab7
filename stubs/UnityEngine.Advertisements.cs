// Stand-in for the Unity Ads service: no ad service here, so no ad is ever ready.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady() => false;
        public static void Show() => Engine.Log("Unity ad shown");
    }
}
