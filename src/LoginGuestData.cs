/*
 * Serializable shape holding an IMEI string, settable through either constructor.
 */
using System;

[Serializable]
public class LoginGuestData {
    public string IMEI;

    public LoginGuestData () {

    }
    public LoginGuestData (string imei) {
        IMEI = imei;
    }
}
