/*
 * Drives startup. It first asks the server whether the app itself is outdated, and if so offers a
 * link. Otherwise it fetches the remote resource version list, queues every version newer than the
 * local current one and shows their notes. The button then downloads each package in turn.
 * Download, decompression on m_DecompressThread and extraction on m_ExtraUPKThread chain through
 * callbacks, and each installed version is recorded in VersionFileManager. Worker code only sets
 * fields such as tips, progress, isError and isGone, and Update copies them to the UI each frame.
 * After updating, or when none is needed, AutoLogin runs.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using Berry.Unity.SQLiteDBStore;
using System.Security.Cryptography;
using System.Threading;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 版本更新控制器
/// </summary>
public class VersionController : MonoBehaviour, IDownLoading
{
    /// <summary>
    /// 更新进度条
    /// </summary>
    [Header("更新进度条")]
    public Slider slider;

    public Text tipstext;
    /// <summary>
    /// 更新提示信息
    /// </summary>
    string tips = "正在检查资源版本";

    string newMD5 = string.Empty;
    public GameObject LoginCanvas;
    private VersionInfo currentVersion;
    /// <summary>
    /// Versions still to install, oldest first; the head is the one being downloaded.
    /// </summary>
    private Queue<VersionInfo> newVersions = new Queue<VersionInfo>();
    bool isGone = false;
    bool isUpdateSucess = false;
    float progress = 0;

    private string errorinfo = string.Empty;
    private CodeProgress m_CodeProgress;
    private Thread m_DecompressThread;
    private Thread m_ExtraUPKThread;
    private float mspeed;
    private float mtime;

    public Button btn;
    //提示升级面板
    public GameObject TipPanel;
    public Text tipPanelText;
    public GameObject readyPanel;
    public Text currentAccount;

    //版本
    public Text text_Version;
    public void LoadMain()
    {
        GameCenter.Instance.LoadSceneAsync("Main");
    }

    void Awake()
    {
        // Asks for up to 120 frames per second.
        Application.targetFrameRate = 120;
    }

    void Start()
    {
        text_Version.text = "build_" + Application.version;
        //自动绑定点击方法
        this.btn.onClick.AddListener(() => 
        {
            // Package URL is assetUpdateURL + versionName + versionCode + ".zupk", e.g. name "v"
            // and code "3" give "v3.zupk", saved as asset.zupk in the cache path. Peek leaves the
            // version queued until OnExtraUPKEnd records it.
            HWWWDownLoader hloader = new HWWWDownLoader(AssetPath.assetUpdateURL + newVersions.Peek().versionName + newVersions.Peek().versionCode + ".zupk", AssetPath.assetCachePath, "asset.zupk");
            tips = "正在下载资源！";
            try 
            {
                hloader.SetOnDownLoadLisenter(this);
                hloader.DownLoad();
            }
            catch
            {
                tips = "出错了";
            }
            slider.gameObject.SetActive(true);
            TipPanel.SetActive(false);
        });
        // Decompression and extraction report through this into SetProgressPercent.
        m_CodeProgress = new CodeProgress(SetProgressPercent);
        currentVersion = VersionFileManager.Instance.GetCurrentVersionInfo();
        // The resource code is appended only when a local version exists.
        text_Version.text += currentVersion != null ? "\nresource_" + currentVersion.versionCode : string.Empty;
        CheckMainVersion();
        
    }

    public void CheckMainVersion()
    {
        UITipsWindow.Instance.ShowDialogLoading("loading...");
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("check_game_edition"), (byte[] b) =>
        {
            tips = string.Empty;
            MessageData rsp = MessageData.CreateMessage(b);
            string info = rsp.GetString();
            // A reply longer than 4 characters is treated as a link to a newer app build. Anything
            // shorter moves on to the resource check.
            if (info.Length > 4)
            {
                //检查版本更新
                //弹出提示
                UITipsWindow.Instance.Shut();
                TipPanel.SetActive(true);
                // A second string read from the reply is shown as the panel text.
                tipPanelText.text = rsp.GetString();
                //清除自动绑定的方法
                this.btn.onClick.RemoveAllListeners();
                //重新设置点击方法
                this.btn.onClick.AddListener(() =>
                {
                    // The download listener is replaced, so the button now opens the link instead.
                    Application.OpenURL(info);
                });
            }
            else
            {
                UITipsWindow.Instance.Shut();
                StartCoroutine(CheckVersion());
            }
        }, (string e) => 
        {
            UITipsWindow.Instance.ShowDialog("网络错误，是否再次重试？"+e, ()=> 
            {
                // Retrying calls this method again from scratch; declining quits.
                CheckMainVersion();
            },()=> 
            {
                Application.Quit(); 
            });
        },()=> 
        {
            // Request body: an int 0 followed by the app version string.
            int id = 0;
            MessageData msg = new MessageData();
            msg.AddInt(id);
            msg.AddString(Application.version);//游戏版本
            return msg;
        });
    }

    /// <summary>
    /// 在更新完毕之后调用此方法
    /// </summary>
    void OnUpdateGone()
    {
        // Update calls this on every frame while isGone is set, so this flag makes the body run
        // once.
        if (isUpdateSucess)
        {
            return;
        }

        slider.gameObject.SetActive(false);
        isUpdateSucess = true;
        AutoLogin();
    }

    /// <summary>
    /// 自动登录
    /// </summary>
    private void AutoLogin()
    {
        Debug.Log("自动登陆");
        tips = string.Empty;
        UITipsWindow.Instance.ShowDialogLoading(ChartManager.Instance.GetTextInfoByID("100508").content);
        string account = ChartManager.Instance.GetSetingValue("usercode");
        // With no saved account, the login window opens and no request is made.
        if(account == string.Empty)
        {
            HWindowManager.Instance.GetWindow("Canvas_Login").Display();
            Debug.Log(">>>>>>>>>>>>>>>>>>>>>");
            UITipsWindow.Instance.CloseDialogLoading();
            return;
        }
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("login"), (byte[] vBytes) =>
        {
            UITipsWindow.Instance.CloseDialogLoading();
            // A one-byte reply means the server knows no account for this device.
            if (vBytes.Length == 1)
            {
                //无账号 
                HWindowManager.Instance.GetWindow("Canvas_Login").Display();
            }
            else
            {
                readyPanel.SetActive(true);
                MessageData msg = MessageData.CreateMessage(vBytes);
                // Fills the shared UserInfoManager.userinfo from the reply.
                msg.Pakcet2Object(UserInfoManager.userinfo);
                Debug.Log("登陆成功！" + UserInfoManager.userinfo.id + "-" + UserInfoManager.userinfo.id + "-" +
                    UserInfoManager.userinfo.gold + "-" + UserInfoManager.userinfo.diamond + "-" + UserInfoManager.userinfo.heard + "-");
                currentAccount.text = "<color='#000'>当前登录:</color>"+UserInfoManager.userinfo.id;
            }
        }, (string e) => 
        {
            UITipsWindow.Instance.ShowDialog(ChartManager.Instance.GetTextInfoByID("100507").content + e, () =>
            {
                UITipsWindow.Instance.Shut();
                UITipsWindow.Instance.CloseDialogLoading();
            });
        }, () =>
        {
            MessageData msg = new MessageData();
            // The device's unique identifier is the login key.
            msg.AddString(SystemInfo.deviceUniqueIdentifier);
            return msg;
        });
    }

    void Update()
    {
        if (tipstext.IsActive())
        {
            tipstext.text = tips;
        }
        // isGone is never cleared here, so LoginCanvas is activated on every later frame as well.
        if (isGone)
        {
            OnUpdateGone();
            LoginCanvas.SetActive(true);
        }
        if (progress > 0)
        {
            slider.value = this.progress;
        }
        // Once set, the error text overwrites tips on every frame.
        if (isError)
        {
            this.tips = errorinfo;
        }
    }

    IEnumerator CheckVersion()
    {
        WWW md5www = new WWW(AssetPath.assetMD5URL);
        yield return md5www;
        if (string.IsNullOrEmpty(md5www.error))
        {
            List<VersionInfo> newVersionInfo = new List<VersionInfo>();
            MessageData.CreateMessage(md5www.bytes).Pakcet2Object(newVersionInfo);
            Debug.Log("版本对比：" + newVersionInfo[newVersionInfo.Count - 1].versionUUID);
            // An update is needed when there is no local version, or when the last remote UUID
            // differs from the local one.
            if (currentVersion == null || currentVersion.versionUUID != newVersionInfo[newVersionInfo.Count - 1].versionUUID)//新下载内容            
            {
                //找到当前版本的下标
                int startIndex = currentVersion == null ? -1 : newVersionInfo.FindIndex((version) => { return version.versionUUID == currentVersion.versionUUID; });
                // FindIndex gives -1 when the local UUID is not in the list. For remote [A,B,C]:
                // local B gives startIndex 1 and queues C; unknown or absent local gives -1 and
                // queues A, B and C.
                for (int i = startIndex + 1; i < newVersionInfo.Count; i++)
                {
                    newVersions.Enqueue(newVersionInfo[i]);
                }
                string versionDesc = string.Empty;
                // Notes are listed newest first, each headed by its versionCode.
                for (int i = newVersionInfo.Count - 1; i > startIndex; i--)
                {
                    versionDesc += "version: " + newVersionInfo[i].versionCode + "\n";
                    versionDesc += newVersionInfo[i].versionDesc + "\n\n";
                }
                TipPanel.SetActive(true);
                tipPanelText.text = versionDesc;
                
            }
            else
            {
                tips = string.Empty;
                AutoLogin();
            }
        }
        else if (md5www.error.Contains("404"))
        {
            tips = string.Empty;
            AutoLogin();
        }
        else
        {
            // Errors mentioning "server" get a server message; others get a network message.
            tips = md5www.error.Contains("server") ? "服务器链接错误" : "连接失败！请检查网络连接是否正常.";
        }
        md5www.Dispose();
    }

    /// <summary>
    /// 更新进度
    /// </summary> 

    public void OnProgressChange(float current, float gross)
    {
        // Fraction for the slider, e.g. 3 of 12 gives 0.25.
        this.progress = current / gross;
        tips = "正在下载资源！(" + ValueOf(current) + "/" + ValueOf(gross) + ")";
    }

    /// <summary>
    /// 下载完毕
    /// </summary>
    public void OnDownLoadComplete()
    {
        tips = "资源下载完成！";
        // Decompression runs off the main thread; OnCompreesEnd is passed to it as the completion
        // callback.
        m_DecompressThread = new Thread(TestDeCompress);
        m_DecompressThread.Start();
        tips = "正在解压缩！";
    }

    public void OnCompreesEnd()
    {
        // The compressed package is deleted before extraction starts.
        if (File.Exists(AssetPath.assetCachePath + "/" + "asset.zupk"))
        {
            File.Delete(AssetPath.assetCachePath + "/" + "asset.zupk");
        }

        m_ExtraUPKThread = new Thread(TestExtraUPK);
        m_ExtraUPKThread.Start();
        tips = "正在释放资源！";
    }

    public void OnExtraUPKEnd()
    {
        tips = "资源释放完成！";
        if (File.Exists(AssetPath.assetCachePath + "/" + "asset.upk"))
        {
            File.Delete(AssetPath.assetCachePath + "/" + "asset.upk");
        }
        // True only when the version just installed was the last one queued.
        isGone = newVersions.Count == 1;//没有后续版本才算更新完毕
        //更新本地数据
        VersionFileManager.Instance.UpdateVersionInfo(newVersions.Dequeue());

        if (newVersions.Count > 0)
        {
            isGone = false;
            // The next queued version is fetched the same way as the first.
            HWWWDownLoader hloader = new HWWWDownLoader(AssetPath.assetUpdateURL + newVersions.Peek().versionName + newVersions.Peek().versionCode + ".zupk", AssetPath.assetCachePath, "asset.zupk");
            tips = "正在下载资源！";
            try
            {
                hloader.SetOnDownLoadLisenter(this);
                hloader.DownLoad();
            }
            catch
            {
                tips = "出错了";
            }
        }
    }

    void UpdateDownLoadSpeed()
    {
        
    }
    /// <summary>
    /// Values of 1 or more print as megabytes with three decimals, e.g. "1.500M". Smaller ones are
    /// scaled by 1024 and print as "K", e.g. 0.5 gives "512K".
    /// </summary>
    public string ValueOf(float value)
    {
        if (value >= 1)
        {
            return value.ToString("0.000") + "M";
        }
        else
        {
            return (value * 1024).ToString("0") + "K";
        }
    }

    void TestDeCompress()
    {
        try
        {
            LZMAHelper.DeCompress(AssetPath.assetCachePath + "/" + "asset.zupk", AssetPath.assetCachePath + "/" + "asset.upk", m_CodeProgress, OnCompreesEnd);
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            // Errors are only recorded here; Update shows them on the main thread.
            OnError(ex.Message);
        }
    }

    void TestExtraUPK()
    {
        try
        {
            UPKExtra.ExtraUPK(AssetPath.assetCachePath + "/" + "asset.upk", AssetPath.assetCachePath, m_CodeProgress, OnExtraUPKEnd);
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            OnError(ex.Message);
        }
    }

    private void SetProgressPercent(long fileSize, long processSize)
    {
        // E.g. 512 of 2048 gives 0.25; the cast avoids integer division truncating to 0.
        progress = (float)processSize / (float)fileSize;
    }
    bool isError = false;

    public void OnError(string error)
    {
        isError = true;
        errorinfo = error;
    }
}
