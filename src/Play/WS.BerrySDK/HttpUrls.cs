/*
 * Resolves the server base address once, on the first GetURL call, and appends each endpoint key
 * to it. Every property below calls GetURL afresh on each read.
 */
using System;
using UnityEngine;

/// <summary>
/// 服务器地址：Resources/Config/server 的内容，环境变量 GAME_SERVER_URL 或 serverUrl 可以改写
/// </summary>
public static class HttpUrls
{
    public static string serverUrl;

    public static string GetURL(string key)
    {
        if (string.IsNullOrEmpty(serverUrl))
        {
            // The environment variable takes priority. The resource is read, with surrounding
            // whitespace trimmed, only when the variable is unset. An empty value stays empty, so
            // it is looked up again on the next call.
            serverUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? Resources.Load<TextAsset>("Config/server").text.Trim();
        }
        // Plain concatenation adds no separator, so the base address has to end with one.
        return serverUrl + key;
    }

    public static string RegistUrl { get { return GetURL("regist"); } }
    public static string GetVerifyCode { get { return GetURL("get_verify_code"); } }
    public static string VerifyChangePassword { get { return GetURL("verify_change_password"); } }
    public static string ChangePassword { get { return GetURL("change_password"); } }
    public static string GetMoneyList { get { return GetURL("get_money_list"); } }
    public static string BindVisitorAccount { get { return GetURL("bind_visitor_account"); } }
    public static string GetRankListURL { get { return GetURL("get_rank_list"); } }
    public static string SearchUserURL { get { return GetURL("search_user"); } }
    public static string GetUserLevelsURL { get { return GetURL("get_user_levels"); } }
    public static string AchevementUrl { get { return GetURL("achevement"); } }
    public static string GetAchevementRewardUrl { get { return GetURL("get_achevement_reward"); } }
}
