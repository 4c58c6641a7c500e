// Stand-in for UnityEngine's AndroidJavaClass/AndroidJavaObject (the Unity engine and the phone are not here): the phone's Java side, incl. the WeChat sign-in.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string m_ClassName;

        /// <summary>
        /// The arguments are ignored and no Java object is created, whereas Unity instantiates the
        /// named Java class with them.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(FieldType) == typeof(AndroidJavaObject))
                return (FieldType)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            // Any other static field only logs a warning and gives default here, where Unity reads
            // the field through JNI.
            Debug.LogWarning("AndroidJavaObject: no static field " + m_ClassName + "." + fieldName);
            return default(FieldType);
        }

        // The activity's methods answer through UnitySendMessage to "UnityWX" on a later frame.
        public void Call(string methodName, params object[] args)
        {
            string id = SystemInfo.deviceUniqueIdentifier;
            switch (methodName)
            {
                case "WXlogin":
                    string code = Environment.GetEnvironmentVariable("GAME_WX_LOGIN_CODE");
                    SendLater("WXCODE", code ?? "wx-" + id);
                    break;
                case "getIMEI": SendLater("OnImeiIO", Digits(SystemInfo.Hash(id + "/imei", 8), 15)); break;
                case "GetOAID": SendLater("OnOaidIO", new Guid(Convert.FromHexString(SystemInfo.Hash(id + "/oaid", 16))).ToString()); break;
                case "getAndroidId": SendLater("OnAndroidIDIO", SystemInfo.Hash(id + "/androidid", 8)); break;
                case "WXShare": Debug.Log("WXShare: " + string.Join(" ", args ?? new object[0])); break;
                default: Debug.LogWarning("AndroidJavaObject: no method " + m_ClassName + "." + methodName); break;
            }
        }

        private static string Digits(string hex, int n)
        {
            string d = ulong.Parse(hex, System.Globalization.NumberStyles.HexNumber).ToString().PadLeft(n, '0');
            return d.Substring(d.Length - n);
        }

        private static void SendLater(string method, string value)
        {
            int frame = EngineLoop.FrameCount;
            Action tick = null;
            tick = () =>
            {
                if (EngineLoop.FrameCount <= frame) return;
                EngineLoop.Ticking -= tick;
                GameObject go = GameObject.Find("UnityWX");
                if (go == null) Debug.LogWarning("UnitySendMessage: no GameObject UnityWX for " + method);
                else go.SendMessage(method, value);
            };
            EngineLoop.Ticking += tick;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
