/*
 * Calls a named Java method on the current Unity Android activity and reports whether the call
 * went through. Each overload passes either no argument or one string, int or object argument.
 * Each one looks up the UnityPlayer class and its static currentActivity field, makes the call,
 * and frees both Java references through nested using blocks. Any exception thrown by the lookup
 * or the call is caught and turned into a false result.
 */
using System;
using UnityEngine;

public class AndroidExtension
{
    public static bool CallMethod(String methodName)
    {
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call(methodName);
            }
            // Reached only after the call has returned and both references have been disposed.
            return true;
        }
        catch
        {
            return false;
        }
    }

    public static bool CallMethod(String methodName, String value)
    {
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call(methodName, value);
            }
            return true;
        }
        catch
        {
            return false;
        }
    }

    public static bool CallMethod(String methodName, int value)
    {
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call(methodName, value);
            }
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// C# overload rules send a string to the string overload and an int to the int overload. Any
    /// other value type, such as a float, is boxed and lands here as a single call argument.
    /// </summary>
    public static bool CallMethod(String methodName, object value)
    {
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call(methodName, value);
            }
            return true;
        }
        catch
        {
            return false;
        }
    }

}
