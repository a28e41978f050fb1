/*
 * Keeps a key-value configuration that is read once from a Resources text asset and written back
 * to a text file under the project's data path. The static constructor parses every line as
 * key:value into one dictionary before any member runs. PrefabsPath, UiDisplayMode and
 * GetConfigByName all read from that dictionary. PutConfig and PutConfigWindowDependen change it
 * and then rewrite the whole file through SaveConfig.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BerryFrameWorkConfig 
{
    static string config = "Config/BerryFrameWorkConfig";
    /// <summary>
    /// Write target, built from the same relative path that Resources.Load reads, plus the .txt
    /// extension.
    /// </summary>
    static string fullsavepath=Application.dataPath+ "/BerryUIFramework/Resources/" + config+ ".txt";
    static string configContent = string.Empty;
    static  Dictionary<string, string> configContentLines = new Dictionary<string, string>();
    static BerryFrameWorkConfig( )
    {
        configContent = Resources.Load<TextAsset>(config).text.Trim();

        string[] lines = configContent.Split('\n');
       foreach(string line in lines)
        {
            // Splits at the first colon only, so a value may itself hold colons: Key:"a:b" gives
            // key Key and value a:b once the quotes are trimmed. A line with no colon gives -1
            // here, and Substring then throws; a repeated key makes Add throw.
            int splitIndex = line.IndexOf(":");
            string key = line.Substring(0, splitIndex);
            string value = line.Substring(splitIndex + 1, line.Length - (splitIndex + 1)).TrimStart('"').TrimEnd('"');
            configContentLines.Add(key, value);
            Debug.Log(key+"-"+value);
        }
    }
    private class KeyValue
    {
        string key;
        string value;
    }
    static string prefabsPath;
    public static string PrefabsPath
    {
        get
        {
             prefabsPath=GetConfigByName("PrefabsPath");
            return prefabsPath;
        }
       
        
    }
    static int uiDisplayMode;
    public static int UiDisplayMode
    {
        get
        {
            // Parsed again on every read. A missing key throws from the dictionary lookup, and a
            // non-numeric value throws FormatException.
            uiDisplayMode= int.Parse(GetConfigByName("UIDisplayMode"));
            return uiDisplayMode;
        }
       
    }




    public static string  GetConfigByName(string name)
    {
       
        string  value = configContentLines[name];
          
        return value;
     

    }
    //更新数据
    public static void PutConfig(string key,string value)
    {
        if (configContentLines.ContainsKey(key))
        {
            configContentLines[key] = value;
        }
        else
        {
            configContentLines.Add(key, value);
        }
        SaveConfig();
    }
    public static void PutConfigWindowDependen(string key, string value)
    {
        if (configContentLines.ContainsKey(key))
        {
            // Kept as a bracketed list: "[a]" plus b becomes "[a,b]". The trailing newline and
            // closing bracket are stripped, then the new item and a fresh bracket are appended.
            string end = configContentLines[key];
            end = end.TrimEnd('\n');
            end = end.TrimEnd(']');
            configContentLines[key] = end+ "," + value+"]"; 
        }
        else
        {
            configContentLines.Add(key, "[" + value + "]");
        }
        SaveConfig();
    }
    //保存数据
    public static void SaveConfig()
    {
      
        configContent = string.Empty;
        foreach(string key in configContentLines.Keys)
        {
            // Rebuilds the text in dictionary enumeration order, one key:value per line, with no
            // final newline. Values are written without the quotes that parsing stripped.
            configContent += key + ":" + configContentLines[key]+"\n";
        }
        configContent = configContent.TrimEnd('\n');
    
        File.WriteAllText(fullsavepath,configContent);
    }

}
