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

    // the on-screen keyboard: the text and done stay as opened until the start's `type` line sets them (Type)
    public class TouchScreenKeyboard
    {
        public static bool hideInput;
        public string text;
        public bool active, done;
        static TouchScreenKeyboard opened;

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
        {
            return opened = new TouchScreenKeyboard { text = text, active = true };
        }

        /// <summary>The player types TEXT on the keyboard last opened and presses its done key; false if none is open.</summary>
        public static bool Type(string text)
        {
            if (opened == null || !opened.active || opened.done) return false;
            opened.text = text;
            opened.done = true;
            return true;
        }
    }
}
