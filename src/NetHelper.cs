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
        var httpData = JsonUtility.FromJson<HttpData>(netJson);

        // data follows code and msg, so its value runs from "data": to the reply's last brace;
        // a reply without data reads as an empty object.
        int dataIndex = netJson.IndexOf("\"data\":");
        netJson = dataIndex < 0 ? "{}" : netJson.Substring(dataIndex + 7, netJson.LastIndexOf('}') - dataIndex - 7);
        // If the wrapper fails to parse, or code is 400, the caller gets default(T).
        if (httpData == null) {
            return default(T);
        }
        
        if (httpData.code == GameConfig.HTTPERROR) {
            Debug.LogError("网络返回错误-->" + httpData.msg);
            return default(T);
        }
        

        return JsonUtility.FromJson<T>(netJson);
    }
}
