// Stand-in for Unity's device statics (Screen, SystemInfo, SleepTimeout) and the on-screen keyboard.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Screen
    {
        // the game's design ratio is 3:2 (UISceneManager.screenOffsetScale)
        public static int width = 960, height = 640, sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1, SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static readonly string deviceUniqueIdentifier =
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
    }

    public enum TouchScreenKeyboardType { Default }

    // no on-screen keyboard here: the text and done stay as opened until something sets them
    public class TouchScreenKeyboard
    {
        public static bool hideInput;
        public string text;
        public bool active, done;

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
        {
            return new TouchScreenKeyboard { text = text, active = true };
        }
    }
}
