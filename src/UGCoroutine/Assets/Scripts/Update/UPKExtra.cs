/*
 * Unpacks a UPK archive file into outDir. Each entry path is resolved and must stay inside outDir.
 * Progress is reported after each file is written. onEnd runs only after every entry is written
 * and the reader is closed; an exception skips it.
 */
using System;
using System.IO;

/// <summary>
/// UPK资源包解包：文件数(int)，每个文件依次为 相对路径(string)、长度(int)、内容
/// </summary>
public class UPKExtra
{
    public static void ExtraUPK(string upkFile, string outDir, CodeProgress progress, Action onEnd)
    {
        using (BinaryReader reader = new BinaryReader(new FileStream(upkFile, FileMode.Open, FileAccess.Read)))
        {
            long fileSize = reader.BaseStream.Length;
            int count = reader.ReadInt32();
            // The trailing separator makes the prefix check exact. With root "/a/out/", a path
            // such as "/a/out2/x" does not match, as it would against "/a/out".
            string root = Path.GetFullPath(outDir + Path.DirectorySeparatorChar);
            for (int i = 0; i < count; i++)
            {
                // The entry path is read by BinaryReader.ReadString, which is length-prefixed.
                // Resolving it with GetFullPath collapses "..", so an escape attempt is caught by
                // the check below.
                string path = Path.GetFullPath(Path.Combine(outDir, reader.ReadString()));
                if (!path.StartsWith(root, StringComparison.Ordinal))
                {
                    throw new IOException("资源包中的路径不在解包目录内：" + path);
                }
                // The file length is read as an int first, then that many bytes. ReadBytes returns
                // fewer bytes if the stream ends early.
                byte[] bytes = reader.ReadBytes(reader.ReadInt32());
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, bytes);
                // Progress is the byte position in the archive against its total size, not a count
                // of files.
                progress.SetProgressPercent(fileSize, reader.BaseStream.Position);
            }
        }
        onEnd();
    }
}
