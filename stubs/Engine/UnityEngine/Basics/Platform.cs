// Stand-in for UnityEngine's Debug, Application, Screen and SystemInfo (the Unity engine is not here): console and a fixed phone screen.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(Text(message)); }
        public static void LogWarning(object message) { Console.WriteLine("[Warning] " + Text(message)); }
        public static void LogError(object message) { Console.WriteLine("[Error] " + Text(message)); }
        private static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class SystemInfo
    {
        private static string s_DeviceId;

        // GAME_DEVICE_ID when set, else one id per machine and user.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
                if (!string.IsNullOrEmpty(env)) return env;
                if (s_DeviceId == null) s_DeviceId = Hash(Environment.MachineName + "/" + Environment.UserName, 16);
                return s_DeviceId;
            }
        }

        public static string deviceModel { get { return "Headless Phone"; } }

        // Lower-case hex of the first `bytes` bytes of SHA-256(text).
        internal static string Hash(string text, int bytes)
        {
            byte[] h = SHA256.HashData(Encoding.UTF8.GetBytes(text));
            return Convert.ToHexString(h, 0, bytes).ToLowerInvariant();
        }
    }
}
