// Stand-in for Microsoft.AppCenter (not served here): starting the SDK sends nothing; it only remembers what was started.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        internal static Type[] StartedServices;

        public static void Start(string appSecret, params Type[] services)
        {
            StartedServices = services;
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
    }
}
