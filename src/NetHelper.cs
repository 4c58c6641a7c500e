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
    /// Removes the code and msg pair and the data wrapper, then reads what is left as T.
    /// </summary>
    public static T GetObject<T>(string netJson) {
        Debug.Log("netJson == " + netJson);
        var na = JsonUtility.FromJson<HttpData>(netJson);

        string newName = JsonUtility.ToJson(na);
        newName = newName.Replace("}", "").Replace("{", "");
        netJson = netJson.Replace(newName, "").Replace("{,", "{");
        netJson = netJson.Replace("{\"data\":", "").Replace("}}", "}");
        // If the wrapper fails to parse, or code is 400, the caller gets default(T).
        if (na == null) {
            return default(T);
        }
        
        if (na.code == 400) {
            Debug.LogError("网络返回错误-->" + na.msg);
            return default(T);
        }
        

        return JsonUtility.FromJson<T>(netJson);
    }
}
