/*
 * Static helpers used across scenes. They cover UI button and toggle flipping, a pair of calls
 * that switch 2D colliders off and later back on, a screen-size tablet test, removing an element
 * from an array, ordinal string-matching extensions, and an enum equality comparer that avoids
 * boxing. DisableCollidersOnScene and EnableCollidersOnScene share the name-keyed dictionary, so
 * the disable call must come first: only objects it recorded get their colliders back. ElapsedTime
 * reads the Android boot clock through the Java bridge and returns 0 on every other platform.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

#region ENUM

public enum DialogInterface
{
    Positive = -1,
    Negative = -2,
    Neutral = -3
}

#endregion

public static class HelperClass
{
    #region VARS & PROPS

    public static readonly Vector3 vec3_one = Vector3.one;
    public static readonly Vector3 vec3_zero = Vector3.zero;
    public static readonly Vector2 vec2_one = Vector2.one;
    public static readonly Vector2 vec2_zero = Vector2.zero;
    #endregion

    #region METHODS

    public static System.DateTime GetTime()
    {
        long temp;
        long.TryParse(PlayerPrefs.GetString("TimeOfFirstStart"), out temp);
        return DateTime.Now;
    }

    public static long ElapsedTime()
    {
        #region DOCUMENTATION
        /* 
            SYSTEMCLOCK -> Core utilities for the Android platform.

            SystemClock.elapsedRealtime() - 
            Returns milliseconds since boot, including time spent in sleep.
            Since API level 1.
        */
        #endregion

        if (Application.platform == RuntimePlatform.Android)
        {
            // The using block releases the Java class handle once the static call has returned.
            using (AndroidJavaClass cls = new AndroidJavaClass("android.os.SystemClock"))
            {
                return cls.CallStatic<long>("elapsedRealtime");
            }
        }


        // Any platform other than Android gets 0, so the value is only meaningful on Android.
        return 0;
    }

    /// <summary>
    /// Flips each Button's interactable state under menu, and under taskBarMenu when one is given,
    /// so a second call restores the earlier states. GetComponentsInChildren skips inactive
    /// children by default, so buttons on inactive objects are not flipped.
    /// </summary>
    public static void EnableOrDisableButtonsInteractivityInMenu(GameObject menu, GameObject taskBarMenu = null)
    {
        Button[] btns = menu.GetComponentsInChildren<Button>();

        for (int i = 0; i < btns.Length; i++)
        {
            btns[i].interactable = (btns[i].interactable) ? false : true;
        }

        if (taskBarMenu != null)
        {
            Button[] taskBarBtns = taskBarMenu.GetComponentsInChildren<Button>();

            for (int i = 0; i < taskBarBtns.Length; i++)
            {
                taskBarBtns[i].interactable = (taskBarBtns[i].interactable) ? false : true;
            }
        }
    }

    /// <summary>
    /// Disables the Button on the object the EventSystem currently has selected; that object must
    /// exist and carry a Button.
    /// </summary>
    public static void DisableCurrentButton()
    {
        Button btn = EventSystem.current.currentSelectedGameObject.GetComponent<Button>();

        btn.interactable = false;
    }

    /// <summary>
    /// Assigning isOn also fires the toggle's onValueChanged listeners.
    /// </summary>
    public static void ChangeToggleValue(Toggle checkbox)
    {
        checkbox.isOn = (checkbox.isOn == true) ? false : true;
    }

    /// <summary>
    /// Holds the objects whose colliders DisableCollidersOnScene switched off, keyed by GameObject
    /// name, so objects that share a name collapse into one entry.
    /// </summary>
    static Dictionary<string, GameObject> dict = new Dictionary<string, GameObject>();

    public static void DisableCollidersOnScene(GameObject[] arrayOfHiddenObjectsInThisGame)
    {
        #region HIDE POSTERS WHILE SHOWING STARTUP IMAGE
        // Each call starts a fresh record, so only the latest disable pass can be undone.
        if (dict.Count != 0)
        {
            dict.Clear();
        }
        if (arrayOfHiddenObjectsInThisGame != null)
        {
            for (int i = 0; i < arrayOfHiddenObjectsInThisGame.Length; i++)
            {
                // Only colliders that were enabled are recorded, so ones already off stay off
                // after EnableCollidersOnScene. Every element needs a Collider2D, or the .enabled
                // access fails.
                if (arrayOfHiddenObjectsInThisGame[i].GetComponent<Collider2D>().enabled)
                {
                    dict[arrayOfHiddenObjectsInThisGame[i].name] = arrayOfHiddenObjectsInThisGame[i];
                    arrayOfHiddenObjectsInThisGame[i].GetComponent<Collider2D>().enabled = false;
                }
            }
        }
        #endregion
    }

    public static void EnableCollidersOnScene(GameObject[] arrayOfHiddenObjectsInThisGame)
    {
        #region SHOW POSTERS AFTER SHOWING STARTUP IMAGE
        if (arrayOfHiddenObjectsInThisGame != null)
        {
            for (int i = 0; i < arrayOfHiddenObjectsInThisGame.Length; i++)
            {
                GameObject value;

                // An object is re-enabled only if its collider is off and its name is in the
                // record. Matching is by name, so any object carrying a recorded name gets its
                // collider back.
                if (arrayOfHiddenObjectsInThisGame[i].GetComponent<Collider2D>().enabled == false)
                {
                    if (dict.Count != 0 && dict.TryGetValue(arrayOfHiddenObjectsInThisGame[i].name, out value))
                    {
                        if (value.name.Equals(arrayOfHiddenObjectsInThisGame[i].name))
                        {
                            arrayOfHiddenObjectsInThisGame[i].GetComponent<Collider2D>().enabled = true;
                        }
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Turns pixels into inches with dpi, takes the diagonal, and treats 6 inches or more as a
    /// tablet. Example: 1080x1920 at 480 dpi is 2.25 by 4 inches, a diagonal of about 4.59, so not
    /// a tablet; 1536x2048 at 320 dpi is 4.8 by 6.4, a diagonal of 8, so a tablet.
    /// </summary>
    public static bool IsTablet()
    {
        try
        {
            // An unknown dpi is given as 0; dividing by it would make every device a tablet.
            if (Screen.dpi == 0)
                return false;
            float screenWidth = (float)Screen.width / Screen.dpi;
            float screenHeight = (float)Screen.height / Screen.dpi;
            double screenInInches = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
            return (screenInInches >= 6.0);
        }
        catch (UnityException)
        {
            // A UnityException raised while reading the screen values is treated as "not a
            // tablet".
            return false;
        }
    }

    /// <summary>
    /// Returns a new array one element shorter and leaves source unchanged. Example: [a,b,c,d] with
    /// index 1 copies [a], then [c,d] shifted down by one, giving [a,c,d].
    /// </summary>
    public static T[] RemoveAt<T>(this T[] source, int index)
    {
        T[] dest = new T[source.Length - 1];
        // Skipped for index 0, where there is nothing before the removed element.
        if (index > 0)
            Array.Copy(source, 0, dest, 0, index);

        // Skipped for the last index, where nothing follows the removed element.
        if (index < source.Length - 1)
            Array.Copy(source, index + 1, dest, index, source.Length - index - 1);

        return dest;
    }

    public static bool StartsWithExtension(this string s1, string s2)
    {
        return StartsWithExtension(s1, s2, 0);
    }

    /// <summary>
    /// Compares characters ordinally at the same positions in both strings, from startIndex to the
    /// end of s2, so earlier characters are ignored. Null or empty inputs give false, and so does
    /// an s1 shorter than s2. Example: "abcde" against "xbc" with startIndex 1 compares b and c and
    /// returns true.
    /// </summary>
    public static bool StartsWithExtension(this string s1, string s2, int startIndex)
    {
        if (string.IsNullOrEmpty(s1) || string.IsNullOrEmpty(s2))
        {
            return false;
        }

        int length1 = s1.Length - 1;
        int length2 = s2.Length - 1;

        if (length1 < length2)
        {
            return false;
        }

        for (int i = startIndex; i <= length2; i++)
        {
            if (s1[i] != s2[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Walks both strings backwards from their last characters across the full length of s2.
    /// Example: "file.png" against ".png" checks g, n, p and the dot, and returns true.
    /// </summary>
    public static bool EndsWithExtension(this string s1, string s2)
    {
        if (string.IsNullOrEmpty(s1) || string.IsNullOrEmpty(s2))
        {
            return false;
        }

        int length1 = s1.Length - 1;
        int length2 = s2.Length - 1;

        if (length1 < length2)
        {
            return false;
        }

        for (int i = 0; i <= length2; i++)
        {
            if (s1[length1 - i] != s2[length2 - i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Plain ordinal substring search: for every start where s2 still fits, it checks the first
    /// character, then the whole of s2. Unlike the two methods above, a null or empty s2 counts as
    /// found. Example: "MainMenu" against "Menu" gives length1 7 and length2 3, so starts 0 to 4
    /// are tried; start 0 fails at the second character and start 4 matches. If s2 is longer than
    /// s1, the loop never runs and the result is false.
    /// </summary>
    public static bool ContainsExtension(this string s1, string s2)
    {
        if (string.IsNullOrEmpty(s1))
        {
            return false;
        }
        if (string.IsNullOrEmpty(s2))
        {
            return true;
        }

        int length1 = s1.Length - 1;
        int length2 = s2.Length - 1;
        int sub = 0;
        bool found = false;

        for (int i = 0; i <= length1 - length2; i++)
        {
            if (s1[i] == s2[0])
            {
                found = true;
                sub = 0;
                while (sub <= length2)
                {
                    if (s1[i + sub] != s2[sub])
                    {
                        found = false;
                        break;
                    }
                    sub++;
                }
                if (found)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Vectors count as equal when the squared length of their difference is below 1e-8, which
    /// means they lie less than 1e-4 apart.
    /// </summary>
    public static bool Vector3Equals(Vector3 a, Vector3 b)
    {
        return Vector3.SqrMagnitude(a - b) < 0.00000001;
    }

    #region Enum Constraint


    /// <summary>
    /// Compares and hashes enum values through their int value, so an enum-keyed dictionary can use
    /// this comparer without boxing each value.
    /// </summary>
    public struct EnumIntEqComp<TEnum> : IEqualityComparer<TEnum> where TEnum : struct
    {
        public bool Equals(TEnum firstEnum, TEnum secondEnum)
        {
            return BoxAvoidance.ToInt(firstEnum) == BoxAvoidance.ToInt(secondEnum);
        }

        public int GetHashCode(TEnum firstEnum)
        {
            return BoxAvoidance.ToInt(firstEnum);
        }

        public static class BoxAvoidance
        {
            public static readonly Func<TEnum, int> _wrapper;

            public static int ToInt(TEnum enu)
            {
                return _wrapper(enu);
            }

            /// <summary>
            /// Runs once per TEnum and compiles a checked conversion to int that every later ToInt
            /// call reuses. A value that does not fit in int throws on conversion. A TEnum with no
            /// conversion to int makes this constructor, and so the first use, fail.
            /// </summary>
            static BoxAvoidance()
            {
                var param = System.Linq.Expressions.Expression.Parameter(typeof(TEnum), null);
                var convert = System.Linq.Expressions.Expression.ConvertChecked(param, typeof(int));
                _wrapper = System.Linq.Expressions.Expression.Lambda<Func<TEnum, int>>(convert, param).Compile();
            }
        }
    }
    #endregion

    #endregion
}
