/*
 * Queues JSON requests for a game server and sends them one at a time as HTTP POSTs. Static
 * SP.REQUEST helpers put a payload under a fixed key in Kiwi.Instance.sendData. RequestData moves
 * that dictionary as one batch onto sendDataList and posts the head batch, wrapped with userId,
 * osType and clientVersion. A coroutine polls the WWW while Update counts the timeout. Success
 * removes the head, parses the reply into SP.RESPONSE and chains the next batch, while a timeout
 * or error leaves the head queued and reports R0010 through Response.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using DG.Tweening;
using System.Security;
using System;
using JsonFx.Json;

namespace SP
{
    public class RESPONSE
    {
        /// <summary>
        /// A section is filled only when the server reply has a matching key; on a failed send only
        /// RESPONSE_COMMON is created locally.
        /// </summary>
        public RESPONSE_COMMON RESPONSE_COMMON { get; set; }
        public RESPONSE_PURCHASE RESPONSE_PURCHASE { get; set; }
        public RESPONSE_TIME RESPONSE_TIME { get; set; }
        public RESPONSE_VERSION RESPONSE_VERSION { get; set; }
        /// <summary>
        /// Kiwi itself sets only R0010, for a timeout or transport error; any other value comes
        /// from the server's JSON.
        /// </summary>
        public enum RESULT
        {
            R0000,  // 正常終了
            R0010,  // リトライ
            R0100,  // エラーだけど正常終了（プラットフォームを超えた場合など)
            R0110,  // エラー、リトライ

        }
    }

    public class RESPONSE_PURCHASE
    { 
        public RESPONSE.RESULT result; 
    }
    public class RESPONSE_COMMON
    {
        public string serverVersion;
        public RESPONSE.RESULT result; 
    }

    public class RESPONSE_TIME
    {
        public int time;
    }

    public class RESPONSE_VERSION
    {
        public string serverVersion;
    }

    public class REQUEST
    { 
        public static void RequestPurchaseAndroid(string originalJson, string signature)
        {
            REQUEST_PURCHASE_ANDROID purchase = new REQUEST_PURCHASE_ANDROID();
            purchase.signature = signature;
            purchase.originalJson = originalJson;

            // A second call before RequestData replaces the earlier payload, so one batch carries
            // at most one purchase per platform.
            Kiwi.Instance.sendData["REQUEST_PURCHASE_ANDROID"] = purchase;
        }

        public static void RequestPurchaseiOS(string receipt)
        {
            REQUEST_PURCHASE_IOS purchase = new REQUEST_PURCHASE_IOS();
            purchase.receipt = receipt;

            Kiwi.Instance.sendData["REQUEST_PURCHASE_IOS"] = purchase;
        }

        public static void RequestTime()
        {
            // The empty object only marks the key, since this request carries no parameters.
            Kiwi.Instance.sendData["REQUEST_TIME"] = new object();
        }


        public static void RequestVersion()
        {
            Kiwi.Instance.sendData["REQUEST_VERSION"] = new object();
        }

    }

    public class REQUEST_PURCHASE_ANDROID
    {
        public string signature;
        public string originalJson;
    }
    public class REQUEST_PURCHASE_IOS
    {
        public string receipt;
    }
}
public class RANKING
{
    public int rank { get; set; }
    public int medal { get; set; }
    public string userId { get; set; } 
    public string name { get; set; } 
    public string iconImageUrl { get; set; } 
    public int score { get; set; } 
    public float percent { get; set; }
    public int scoreOld { get; set; }
}


public class CASH_LIST
{
    public string productId;
    public int price;
    public int count;
    public string bonusText;
}

public class PRICE_LIST
{
    public int price;
}


public class NOTICE
{
    public string id { get; set; }
    public string title { get; set; }
    public string content { get; set; }
}

public class SEAL
{
    public int kind{get;set;}
    public string date { get; set; }
    public string userId { get; set; }
}
public class MESSAGE
{
    public string id { get; set; }
    public string userId { get; set; }
    public string from { get; set; }
    public string title { get; set; }
    public string message { get; set; }
    public int rewardKind { get; set; }
    public int rewardDetail { get; set; }
    public int remainTime { get; set; }
}

public class STOCK_INFO
{
    public int kind;
    public int time;
    public int price;
    public int count;
    public int count_max;
    public int add;
}
public class REQUEST_BUY_BAG
{
    public int kind;
    public int count;
}
public class REQUEST_RECOMMEND_CODE_REWARD
{
    public string rcode;
}

public class REQUEST_COUPON
{
    public int itemKey;
    public string itemName;
    public int reward;
}

public class Kiwi : MonoBehaviour
{
    public bool isSendData { get; set; }
    public float serverVersion { get; set; }
    public int serverTime { get; set; }
    /// <summary>
    /// Holds the keys for the next batch; RequestData copies and clears it, so anything added later
    /// goes into a later batch.
    /// </summary>
    public Dictionary<string, object> sendData = new Dictionary<string, object>();
    /// <summary>
    /// Batches waiting to be sent, first in first out. Index 0 is in flight or next to go, and it
    /// is removed only after a successful reply.
    /// </summary>
    public List<Dictionary<string, object>> sendDataList = new List<Dictionary<string, object>>();
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat clientVersion { get; set; }    
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredString serverUrl { get; set; }
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredString userId { get; set; }
    /// <summary>
    /// Receives the parsed reply, a local R0010 reply on timeout or error, or null when the reply
    /// text can't be parsed.
    /// </summary>
    public System.Action<SP.RESPONSE> Response;
    /// <summary>
    /// Invoked each time a send starts, just before the coroutine is launched.
    /// </summary>
    public System.Action Request;

    /// <summary>
    /// Seconds a send may run before it is abandoned; UpdateCheckTimeOut compares timeOutTimer
    /// against it.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat timeOut = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)5f;
    private WWW www = null;
    private float timeOutTimer = 0f;
    private bool isTimeOut = false;
    private int retryCount = 0;

    public enum SERVER
    {
        ALPHA,
        REAL,
    }
    public SERVER server;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredString testID = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)"test";
    public Defines.BUILD_LEVEL buildLevel; 
    public enum OSType
    {
        PC,
        Android,
        IOS,
    }
    public OSType osType = OSType.Android;
    public List<ServerInfo> serverList = new List<ServerInfo>();
    private static Kiwi instance = null;
    public static Kiwi Instance
    {
        get { return instance; }
    }
    void Awake()
    {
        // Only the first instance becomes Instance, but any later copy still runs the rest of
        // Awake and overwrites the shared Defines values.
        if (instance == null)
        {
            instance = this;
        }
        
        Defines.buildLevel = buildLevel;
        // Takes the first entry matching the inspector's server and osType. With no match Awake
        // returns early, leaving clientVersion, serverUrl and the Defines URLs unset.
        ServerInfo info = serverList.Find((ServerInfo ServerInfo) =>
        {
            return ServerInfo.server == server && ServerInfo.osType == osType;
        });
        if (info == null) {
            return;
        }
        // On Android or iOS builds the entry's osType is overwritten with the real platform, and
        // since ServerInfo is a class the change persists in serverList.
        if (Application.platform != RuntimePlatform.WindowsEditor &&
           Application.platform != RuntimePlatform.OSXEditor)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                info.osType = OSType.Android;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                info.osType = OSType.IOS;
            }
        }

        Defines.serverURL = info.serverURL;
        Defines.webURL = info.webURL;

        this.clientVersion = info.version;
        this.serverUrl = info.serverURL;
        this.osType = info.osType;
        
        sendData.Clear();
        sendDataList.Clear();
     }

    public void ClearData(bool isAll = false)
    {
        sendData.Clear();
        retryCount = 0;
        if (isAll)
        {
            sendDataList.Clear();
        }
    }
    public void RequestData(bool isRetry = false)
    {
        // Copies into a new dictionary before clearing, so the queued batch does not share the
        // live one; two REQUEST_* calls then RequestData give one batch with two keys.
        if (sendData.Count > 0)
        {
            Dictionary<string, object> copyData = new Dictionary<string,object>();
            foreach (var data in sendData)
            {
                copyData[data.Key] = data.Value;
            }
            sendDataList.Add(copyData);
            sendData.Clear();
        }
        if (sendDataList.Count == 0)
        { 
            return;
        }
        // Only one send is in flight at a time. A call while busy still queues its batch, which
        // goes out when the current send succeeds and chains, or on a later call.
        if (isSendData)
        {
            return;
        }
        isSendData = true;
        if (Request != null)
        {
            Request();
        }
        // Only the head batch is serialized, and it stays in the list until a successful reply, so
        // calling RequestData again resends it.
        Dictionary<string, object> sendDictionary = sendDataList[0];
        string str = JsonWriter.Serialize(sendDictionary);

        StartCoroutine(IE_RequestData(str));
    }

    IEnumerator IE_RequestData(string jstr)
    {
        string receiveData = string.Empty;

        // Resets the timeout state for this send; UpdateCheckTimeOut counts only while isSendData
        // is true.
        timeOutTimer = 0f;
        isTimeOut = false;
        // In the Editor an empty userId is replaced by testID, for this send and every later one.
        if (string.IsNullOrEmpty(userId) && Application.isEditor)
        {
            userId = testID;
        }

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic["userId"] = userId;
        dic["osType"] = osType.ToString();
        dic["clientVersion"] = clientVersion.ToString();
        // The batch JSON is embedded as a string value, so the server receives something like
        // "{\"REQUEST_TIME\":{}}" inside the outer object.
        dic["sendData"] = jstr;

        string data = JsonWriter.Serialize(dic);
        byte[] body = System.Text.Encoding.UTF8.GetBytes(data);
        
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["Content-Type"] = "text/json";
        header["Content-Length"] = body.Length.ToString();
        
        www = new WWW(serverUrl, body, header);

        // Polls every 0.1 s until the request is done, reports an error or is flagged as timed
        // out, so a timeout is noticed up to 0.1 s late.
        while (!www.isDone && www.error == null && !isTimeOut)
        {
            yield return new WaitForSeconds(0.1f);
        }
        // isSendData is cleared before Response runs, so a handler may call RequestData at once to
        // resend.
        this.isSendData = false;
        SP.RESPONSE response = new SP.RESPONSE();
        response.RESPONSE_COMMON = new SP.RESPONSE_COMMON();
        // Timeouts and transport errors both report R0010 and leave the batch at the head of
        // sendDataList.
        if (isTimeOut)
        { 
            www.Dispose();
            response.RESPONSE_COMMON.result = SP.RESPONSE.RESULT.R0010;
            if (this.Response != null)
            {
                Response(response);
            }
        }
        else if (www.error != null)
        {
            www.Dispose();

            response.RESPONSE_COMMON.result = SP.RESPONSE.RESULT.R0010;
            if (this.Response != null)
            {
                Response(response);
            }
        }
        else if (www.isDone)
        {
            receiveData = www.text;
            www.Dispose();

            if (sendDataList.Count > 0)
            {
                // The head is removed before ReceiveData, so a Response handler that sends again
                // starts with the next batch, not this one.
                sendDataList.RemoveAt(0);
            }
            this.ReceiveData(receiveData);

            if (sendDataList.Count > 0)
            {
                RequestData(false);
            }
        }
    }

    void UpdateCheckTimeOut()
    {
        // isTimeOut stays true until the next send resets it. With the default 5 s at 60 fps it
        // trips after about 300 frames of an open send.
        if (isTimeOut)
        {
            return;
        }
        if (this.isSendData)
        {
            if (this.timeOutTimer >= timeOut)
            {
                this.isTimeOut = true;
            }
            else
            {
                this.timeOutTimer += Time.deltaTime;
            }
        }

    }
    
    void Update()
    {
        UpdateCheckTimeOut();
    }

    void ReceiveData(string jstr)
    {
        SP.RESPONSE response = null;

        try
        {
            // A reply that fails to parse leaves response null, and it is still passed on, so
            // Response handlers must test for null.
            response = JsonReader.Deserialize<SP.RESPONSE>(jstr);
        }
        catch (Exception)
        {
        }
        if (this.Response != null)
        {
            this.Response(response);
        }
    }
}

/// <summary>
/// An inspector entry that Kiwi.Awake matches on server and osType; version becomes clientVersion
/// and the URLs go into Defines.
/// </summary>
[System.Serializable]
public class ServerInfo
{
    public Kiwi.SERVER server;
    public Kiwi.OSType osType;
    public float version;
    public string serverURL;
    public string webURL;    
}
