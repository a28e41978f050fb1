/*
 * Decompresses an LZMA file in one pass on the calling thread. It reads the 13-byte header,
 * streams the rest through SharpCompress's LzmaStream into outFile in 8 KB chunks, and reports the
 * total and processed sizes after each chunk. onEnd is called after both files are closed.
 */
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

/// <summary>
/// LZMA解压：文件头为5字节编码属性和8字节原长度，其后为压缩数据
/// </summary>
public class LZMAHelper
{
    public static void DeCompress(string inFile, string outFile, CodeProgress progress, Action onEnd)
    {
        using (FileStream input = new FileStream(inFile, FileMode.Open, FileAccess.Read))
        using (FileStream output = new FileStream(outFile, FileMode.Create))
        {
            byte[] properties = new byte[5];
            byte[] size = new byte[8];
            input.ReadExactly(properties);
            input.ReadExactly(size);
            // The length is read in the machine's byte order, which is little-endian on common
            // platforms.
            long fileSize = BitConverter.ToInt64(size, 0);
            // The compressed length is the file size minus the 13 header bytes.
            LzmaStream lzma = new LzmaStream(properties, input, input.Length - 13, fileSize);
            byte[] buffer = new byte[8192];
            long processSize = 0;
            int n;
            while ((n = lzma.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, n);
                processSize += n;
                // For a 100000-byte output, the first full chunk reports (100000, 8192).
                progress.SetProgressPercent(fileSize, processSize);
            }
        }
        onEnd();
    }
}

/// <summary>
/// 解压、解包进度
/// </summary>
public class CodeProgress
{
    private Action<long, long> progressDelegate;

    public CodeProgress(Action<long, long> progressDelegate)
    {
        this.progressDelegate = progressDelegate;
    }

    public void SetProgressPercent(long fileSize, long processSize)
    {
        progressDelegate(fileSize, processSize);
    }
}
