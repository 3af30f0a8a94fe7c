/*
 * Reads the device ringer mode through an Android Java plugin and maps the integer result onto the
 * Value enum. The plugin object is created once, when the static field is initialized, and every
 * Get call reuses it.
 */
using UnityEngine;

public static class RingerMode
{
    public enum Value
    {
        Normal = 0, // 无振动, 但有声音
        Vibrate = 1, // 仅振动
        Silent = 2 // 无振动, 无声音
    }

    private static readonly NativeModule plugin = CreateModule();

    public static Value Get ()
    {
        return plugin.Get();
    }

    private static NativeModule CreateModule()
    {
        return new AndroidModule();
    }

    private interface NativeModule
    {
        Value Get();
    }

    private class AndroidModule : NativeModule
    {
        private const string ringerMode = "com.ixvono.game.plugin.RingerModeGetter";

        private const string create = "Create";
        private const string getRingerMode = "Get";

        private readonly AndroidJavaObject instance;

        public AndroidModule()
        {
            using (var ringerMode = new AndroidJavaClass(AndroidModule.ringerMode))
            {
                instance = ringerMode.CallStatic<AndroidJavaObject>(create);
            }
        }

        public Value Get()
        {
            int ringerMode = instance.Call<int>(getRingerMode);
            // The integer is cast without a range check, so any value other than 0, 1 or 2 becomes
            // an unnamed Value.
            return (Value)ringerMode;
        }
    }
}
