/*
 * Downloads one URL to a file off the main thread. DownLoad creates the target directory on the
 * calling thread, then starts a thread that streams the response body to disk in 8 KB chunks and
 * reports progress in megabytes after each chunk. The run ends with either OnError or
 * OnDownLoadComplete, and every callback runs on that worker thread. The listener must therefore
 * be set beforehand and must not use Unity APIs that are limited to the main thread.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;

/// <summary>
/// 下载监听，回调可能在下载线程中
/// </summary>
public interface IDownLoading
{
    /// <summary>
    /// 下载进度（单位M）
    /// </summary>
    void OnProgressChange(float current, float gross);

    void OnDownLoadComplete();

    void OnError(string error);
}

/// <summary>
/// 资源包下载器：在线程中把地址的内容写入 目录/文件名
/// </summary>
public class HWWWDownLoader
{
    private static HttpClient client = new HttpClient();
    private string url;
    private string dir;
    private string fileName;
    private IDownLoading lisenter;

    public HWWWDownLoader(string url, string dir, string fileName)
    {
        this.url = url;
        this.dir = dir;
        this.fileName = fileName;
    }

    public void SetOnDownLoadLisenter(IDownLoading lisenter)
    {
        this.lisenter = lisenter;
    }

    public void DownLoad()
    {
        Directory.CreateDirectory(dir);
        new Thread(Run).Start();
    }

    void Run()
    {
        try
        {
            using (HttpResponseMessage rsp = client.Send(new HttpRequestMessage(HttpMethod.Get, url), HttpCompletionOption.ResponseHeadersRead))
            {
                rsp.EnsureSuccessStatusCode();
                // Without a Content-Length header gross is 0. Since 1048576 bytes make one
                // megabyte, a 5242880-byte body gives a gross of 5.
                float gross = (rsp.Content.Headers.ContentLength ?? 0) / 1048576f;
                using (Stream input = rsp.Content.ReadAsStream())
                using (FileStream output = new FileStream(Path.Combine(dir, fileName), FileMode.Create))
                {
                    byte[] buffer = new byte[8192];
                    long current = 0;
                    int n;
                    while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, n);
                        current += n;
                        lisenter.OnProgressChange(current / 1048576f, gross);
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Any failure, a bad status code included, lands here and skips the completion call.
            lisenter.OnError(e.Message);
            return;
        }
        lisenter.OnDownLoadComplete();
    }
}
