/*
 * Sends HTTP GET and POST requests through a lazily created MonoBehaviour that survives scene
 * loads. Each request runs as a coroutine and ends in exactly one callback: `ok` with the response
 * bytes, or `err` with an error text. POST bodies are serialized with MessageData before sending.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// HTTP 请求：在协程中发送，回调在主线程执行，出错时回调错误文本
/// </summary>
public class BerryNetObj : MonoBehaviour
{
    private static BerryNetObj instance;

    public static BerryNetObj Instance
    {
        get
        {
            // The object is created on first access. DontDestroyOnLoad keeps running coroutines
            // alive when the scene changes.
            if (instance == null)
            {
                GameObject go = new GameObject("BerryNetObj");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<BerryNetObj>();
            }
            return instance;
        }
    }

    /// <summary>
    /// POST 请求，body 为 MessageData 时发送其数据，其他值用 AddObject 写入
    /// </summary>
    public void HttpPostBytes(string url, Action<byte[]> ok, Action<string> err, Func<object> body)
    {
        // The body delegate runs now, at call time. Any value that is not already a MessageData is
        // wrapped in a new one via AddObject.
        object data = body();
        MessageData msg = data as MessageData;
        if (msg == null)
        {
            msg = new MessageData();
            msg.AddObject(data);
        }
        UnityWebRequest request = new UnityWebRequest(url, "POST");
        request.uploadHandler = new UploadHandlerRaw(msg.ToDataBytes());
        request.downloadHandler = new DownloadHandlerBuffer();
        StartCoroutine(Send(request, ok, err));
    }

    public void HttpGetBytes(string url, Action<byte[]> ok, Action<string> err)
    {
        StartCoroutine(Send(UnityWebRequest.Get(url), ok, err));
    }

    IEnumerator Send(UnityWebRequest request, Action<byte[]> ok, Action<string> err)
    {
        yield return request.SendWebRequest();
        if (request.isNetworkError || request.isHttpError)
        {
            string text = request.downloadHandler.text;
            // The error text prefers the server's response body, so a server message reaches the
            // caller. It falls back to `request.error` only when that body is empty.
            err(string.IsNullOrEmpty(text) ? request.error : text);
        }
        else
        {
            ok(request.downloadHandler.data);
        }
        // Disposal is reached after whichever callback ran.
        request.Dispose();
    }
}
