/*
 * Collects the asset update addresses, which are built through HttpUrls.GetURL on every read, and
 * the local paths under Application.persistentDataPath. FileIO handles existence checks and
 * whole-file reads for names relative to one root directory.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 资源更新的地址与本地路径
/// </summary>
public static class AssetPath
{
    /// <summary>
    /// 资源包下载地址，后接 版本名+版本号+".zupk"
    /// </summary>
    public static string assetUpdateURL { get { return HttpUrls.GetURL("asset/"); } }

    /// <summary>
    /// 服务器的版本列表
    /// </summary>
    public static string assetMD5URL { get { return HttpUrls.GetURL("asset/versions"); } }

    /// <summary>
    /// 资源包下载与解压目录
    /// </summary>
    public static string assetCachePath { get { return Application.persistentDataPath + "/AssetCache"; } }

    /// <summary>
    /// 本地版本文件所在目录
    /// </summary>
    public static string filepath { get { return Application.persistentDataPath + "/"; } }

    /// <summary>
    /// 本地版本文件
    /// </summary>
    public static string assetloaclMD5 = "version.bytes";
}

/// <summary>
/// 某目录下的文件读取
/// </summary>
public class FileIO
{
    private string root;

    public FileIO(string root)
    {
        this.root = root;
    }

    public bool FileExists(string fileName)
    {
        // Path.Combine drops root when fileName is an absolute path, so such a name is used as it
        // is.
        return File.Exists(Path.Combine(root, fileName));
    }

    public byte[] ReadFileBytes(string fileName)
    {
        // Reads the whole file into memory at once.
        return File.ReadAllBytes(Path.Combine(root, fileName));
    }
}
