/*
 * Static helpers for blocked-word checks, text placeholders, time display and screen capture.
 * StrCheck loads the "ppword" text through AssetManager on every call and cleans each line with
 * ConvertStr before a substring test. The time formatters split a count of seconds into minutes,
 * hours and days, and DateTimeToString feeds SecondToTimeStr with the seconds left until a parsed
 * date. CaptureScreenShot runs a coroutine on the given MonoBehaviour that grabs a centered screen
 * region, shrinks it with ScaleTexture and hands the PNG as Base64 to a callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

class GameUtils
{
    /// <summary>
    /// 检查字符串是否含有屏蔽字符
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static bool StrCheck(string str)
    {
        // True means no blocked word was found; it turns false at the first match and the loop
        // stops.
        bool b = true;
        AssetManager assetManager = AssetManager.Instance;
        string textStr = assetManager.LoadText("ppword") ;
        // Lines are split on '\n' only, then trimmed and cleaned; blank lines are skipped, since
        // Contains with an empty word would match every input.
        string[] stringArr = textStr.Split(new char[1] { '\n' });
        foreach (string s in stringArr)
        {
            string word = ConvertStr(s.Trim());
            if (!string.IsNullOrEmpty(word))
            {
                // Example: a blocked line "abc" with str "xabcx" makes the method return false.
                if ((str.Contains(word) || str == word))
                {
                    Debug.Log(word + "  " + str);
                    b = false;
                    break;
                }
            }

        }
        return b;
    }

    /// <summary>
    /// 转换脱敏字符
    /// </summary>
    /// <param name="str"></param>
    public static string ConvertStr(string str)
    {
        string temp = string.Empty;
        char[] chars = str.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            // Drops every character with code 65279 and every '\r' anywhere in the string, keeping
            // the rest in order.
            if (chars[i] != 65279 && chars[i] != '\r')
            {
                temp += chars[i];
            }

        }
        return temp;
    }

    /// <summary>
    ///替换服务器传过来的%s
    /// </summary>
    public static void StrReplace(ref string msg, string value)
    {
        // Only the first "%s" is replaced, and msg must contain one, because IndexOf returns -1
        // otherwise and Remove throws; "Lv %s" with "3" gives "Lv 3".
        int index = msg.IndexOf("%s");
        msg = msg.Remove(index, 2);
        msg = msg.Insert(index, value);
    }

    /// <summary>
    /// 把传进来的倒计时时间根据时间格式返回
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static string IntToTiemrStr(int time)
    {

        string timeStr = string.Empty;
        // Minutes are not capped at 60: 125 gives "02:05" and 3725 gives "62:05".
        int second = time % 60;
        int minute = time / 60;


        timeStr = (minute < 10 ? "0" + minute : (minute + string.Empty)) + ":" + (second < 10 ? ("0" + second) : (second + string.Empty));

        return timeStr;
    }

    /// <summary>
    /// 把传进来的倒计时时间根据时间格式返回
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static string IntToTiemrStrLang(int time)
    {

        string timeStr = string.Empty;
        int second = time % 60;
        // 3725 gives "01:02:05"; hours are not folded into days, so 90061 gives "25:01:01".
        int totalMinutes = time / 60;
        int minute = totalMinutes % 60;
        int totalHours = totalMinutes / 60;
        int hour = totalHours % 60;
        int day = totalHours / 24;

        timeStr = (totalHours < 10 ? "0" + totalHours : (totalHours + string.Empty)) + ":" + (minute < 10 ? ("0" + minute) : (minute + string.Empty)) + ":" + (second < 10 ? ("0" + second) : (second + string.Empty));

        return timeStr;
    }

    public static string DateTimeToString(string date)
    {
        DateTime nowTime = DateTime.Parse(date);

        // Formatting and parsing again drops fractional seconds before the difference with local
        // time is taken.
        string showTime = nowTime.ToString("yyyy-MM-dd HH:mm:ss");

        DateTime showDate= DateTime.Parse(showTime);

        DateTime nowDate = DateTime.Now;

        TimeSpan ts = showDate - nowDate;

        // A date already past returns the expired text; otherwise the remaining whole seconds are
        // formatted.
        if (ts.TotalMilliseconds < 0)
            return "已过期";

        return SecondToTimeStr((int)ts.TotalSeconds);

    }

    public static string SecondToTimeStr(int time)
    {

        string timeStr = string.Empty;
        int second = time % 60;
        int totalMinutes = time / 60;
        int minute = totalMinutes % 60;
        int totalHours = totalMinutes / 60;
        int hour = totalHours % 24;
        int day = totalHours / 24;
        timeStr = (second < 10 ? "0" + second : (second + string.Empty)) + ":" + (minute < 10 ? ("0" + minute) : (minute + string.Empty));



        // Only the two largest nonzero units are shown, and every branch replaces the string built
        // above: 90061 gives "1天1时", 3725 gives "1时2分", 125 gives "2分5秒".
        if (day != 0)
        {
            timeStr = day + "天" + hour + "时";
        }
        else if (totalHours != 0)
        {
            timeStr = hour + "时" + minute + "分";
        }

        else
        {

            timeStr = minute + "分" + second + "秒";
        }
        return timeStr;
    }

    public static Queue<T> ListToQueue<T>(List<T> list)
    {
        // Elements are enqueued in list order, so list[0] is dequeued first.
        Queue<T> newQueue = new Queue<T>();
        for (int i = 0; i < list.Count; i++)
        {
            newQueue.Enqueue(list[i]);
        }
        return newQueue;
    }

    public static void CaptureScreenShot(MonoBehaviour behaviour,Action<string> onSuccess)
    {
        behaviour.StartCoroutine(CaptureCoroutine( onSuccess));
    }

    static IEnumerator CaptureCoroutine( Action<string> onSuccess)
    {
        // Waiting for the end of the frame lets ReadPixels read the finished frame.
        yield return new WaitForEndOfFrame();
        // The region is 1.5 times the screen height wide and centered: on 1920x1080 it is 1620
        // wide starting at x 150, matching the 3:2 shape of the 75x50 target.
        int splitWidth = (int)(1.5f * Screen.height);


        Rect rect = new Rect(Screen.width / 2 - splitWidth / 2, 0, splitWidth,Screen.height);

        Texture2D texture = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGBA32, false);
        texture.ReadPixels(rect, 0, 0);
        Texture2D screenTexture = texture;
        texture=ScaleTexture(texture,75,50);
        UnityEngine.Object.Destroy(screenTexture);
        texture.Apply();
        string info = Convert.ToBase64String(texture.EncodeToPNG());
        if (onSuccess != null)
        {
            Debug.Log(info.Length);
            onSuccess(info);
        }
        // After the callback, the same Base64 text and the PNG bytes are also written into the
        // streaming assets folder.
        File.WriteAllText(Application.streamingAssetsPath + "/Capture.txt", info);
        File.WriteAllBytes(Application.streamingAssetsPath + "/Capture.png", texture.EncodeToPNG());

    }

    static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format,false);
        float incX = (1.0f / (float)targetWidth);
        float incY = (1.0f / (float)targetHeight);
        for (int i = 0; i < result.height; ++i)
        {
            for (int j = 0; j < result.width; ++j)
            {
                // Each target pixel samples the source bilinearly at the normalized coordinates
                // j/width and i/height.
                Color newColor = source.GetPixelBilinear((float)j / (float)result.width, (float)i / (float)result.height);
                result.SetPixel(j, i, newColor);
            }
        }
        result.Apply();
        return result;
    }
}
