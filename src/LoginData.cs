/*
 * Serializable shape holding one Guid string, with an empty constructor for JSON.
 */
using System;

[Serializable]
public class LoginData {
    public string Guid;

    public LoginData () {

    }
}
