using UnityEngine;

public class NetHelper {

    [System.Serializable]
    public class HttpData {
        public int code;
        public string msg;


        public HttpData () {

        }
    }

    /// <summary>
    /// Reads the code and msg of the reply, then its data value as T.
    /// </summary>
    public static T GetObject<T>(string netJson) {
        Debug.Log("netJson == " + netJson);
        var na = JsonUtility.FromJson<HttpData>(netJson);

        // data follows code and msg, so its value runs from "data": to the reply's last brace;
        // a reply without data reads as an empty object.
        int data = netJson.IndexOf("\"data\":");
        netJson = data < 0 ? "{}" : netJson.Substring(data + 7, netJson.LastIndexOf('}') - data - 7);
        // If the wrapper fails to parse, or code is 400, the caller gets default(T).
        if (na == null) {
            return default(T);
        }
        
        if (na.code == GameConfig.HTTPERROR) {
            Debug.LogError("网络返回错误-->" + na.msg);
            return default(T);
        }
        

        return JsonUtility.FromJson<T>(netJson);
    }
}
