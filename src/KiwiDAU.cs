/*
 * Sends a periodic image request tagged with id to a remote counter service, and only while
 * Time.timeScale is exactly 1.
 */
using UnityEngine;
using System.Security.Cryptography;
using DG.Tweening;
using System.Security;
using UnityEngine.Advertisements;
using JsonFx.Json;

public class KiwiDAU : MonoBehaviour
{
    private float time = 0;
    public string id = string.Empty;
    public float updateTime = 60f;
    private WWW www = null;
    private void Update()
    {
        if ( !IsCheck() ) {
            return;
        }
        if ( Time.timeScale != 1 ) {
            return;
        }
        // time starts at 0, so the first request fires once a frame's deltaTime has pushed it
        // below zero, and after that every updateTime seconds.
        if ( time < 0f ) {
            time = updateTime;
            SendPacket();
        }
        time -= Time.deltaTime;
    }

    private void SendPacket()
    {
        var url = "http://whos.amung.us/cwidget/{0}/ffffff000000.png";
        if (www != null) www.Dispose();
        www = new WWW(string.Format(url, id));
    }
    private bool IsCheck()
    {
        return true;
    }
}
