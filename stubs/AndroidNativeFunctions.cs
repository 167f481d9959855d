// Stand-in for the AndroidNativeFunctions plug-in: the device's activity over the stand-in
// AndroidJavaObject, and the app and device information as plain settings.
using UnityEngine;

public static class AndroidNativeFunctions
{
    /// <summary>Settings: what the device reports.</summary>
    public static string packageName = "com.storystudio.game";
    public static int sdk = 26;

    public static AndroidJavaObject currentActivity { get { return AndroidJavaObject.CurrentActivity; } }

    public static PackageInfo GetAppInfo()
    {
        return new PackageInfo { packageName = packageName, versionName = Application.version };
    }

    public static DeviceInfo GetDeviceInfo()
    {
        return new DeviceInfo { SDK = sdk, RELEASE = "8.0" };
    }
}
