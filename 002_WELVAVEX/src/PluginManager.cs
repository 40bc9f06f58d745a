/*
 * Builds the notice list from a JSON response and pairs each notice with a day-of-year stored in
 * PlayerPrefs under its idx. IsShowNotice is raised when any notice was not dismissed today, and
 * the day setter records or clears a dismissal for one notice.
 */
using UnityEngine;
using System.Collections.Generic;

using SimpleJSON;
using System;

#region Notice
/// <summary>
/// day holds the day of year on which the notice was dismissed, or 0 when it was never dismissed or
/// was reset.
/// </summary>
public class WelmezaNoticeInfo
{
    public string imagePath;
    public string imagePath2;
    public int frequencyTime;
    public long idx;
    public string title;
    public int platform;
    public string url;
    public bool frequency;
    public int day;
}
#endregion

public class PluginManager
{
#region Notice
    /// <summary>
    /// Set to true by the parser when any notice is due; nothing in this class sets it back to
    /// false.
    /// </summary>
    public bool IsShowNotice = false;

    List<WelmezaNoticeInfo> listNotice = new List<WelmezaNoticeInfo>();

    public List<WelmezaNoticeInfo> GetWelmezaNoticeInfos()
    {
        return listNotice;
    }
    public WelmezaNoticeInfo GetWelmezaNoticeInfo(int index)
    {
        // Indexes past the end return null.
        if (index > listNotice.Count - 1)
            return null;

        return listNotice[index];
    }
    public bool SetWelmezaNoticeInfo(string data)
    {
        // Cleared first, so a response whose result is "0" leaves an empty list along with the
        // false return.
        listNotice.Clear();
        JSONNode ResponseJsonObject = JSON.Parse(data);

		if (ResponseJsonObject["result"].Value.Equals("0") == false)
        {
            // Expects result.count and result.imageNotice[i]; int.Parse, long.Parse and bool.Parse
            // throw on missing or malformed values.
            int Count = int.Parse(ResponseJsonObject["result"]["count"].Value);
            for (int i = 0; i < Count; i++)
            {
                WelmezaNoticeInfo info = new WelmezaNoticeInfo();
                info.imagePath = ResponseJsonObject["result"]["imageNotice"][i]["image_path"].Value;
                info.imagePath2 = ResponseJsonObject["result"]["imageNotice"][i]["image_path2"].Value;
                info.frequencyTime = int.Parse(ResponseJsonObject["result"]["imageNotice"][i]["frequency_time"].Value);
                info.idx = long.Parse(ResponseJsonObject["result"]["imageNotice"][i]["idx"].Value);
                info.title = ResponseJsonObject["result"]["imageNotice"][i]["title"].Value;
                info.platform = int.Parse(ResponseJsonObject["result"]["imageNotice"][i]["platform"].Value);
                info.url = ResponseJsonObject["result"]["imageNotice"][i]["url"].Value;
                info.frequency = bool.Parse(ResponseJsonObject["result"]["imageNotice"][i]["frequency"].Value);

                // The default "0" makes a never-dismissed notice day 0, which never equals
                // DayOfYear (1 to 366), so that notice is shown.
                string notice = PlayerPrefs.GetString("Notice_" + info.idx, "0");
                info.day = int.Parse(notice);

                listNotice.Add(info);

                // For example, a notice dismissed on day 45 stays hidden on day 45 and is due
                // again on day 46.
                if (DateTime.Now.DayOfYear != info.day)
                    IsShowNotice = true;

                Debug.Log("##### Noti Info #####");
                Debug.Log("image_path = " + info.imagePath);
                Debug.Log("idx = " + info.idx);
                Debug.Log("title = " + info.title);
                Debug.Log("joinURL = " + info.url);
            }
        }
        else
            return false;

        return true;
    }
    public void SetWelmezaNoticeInfoDay(int index, bool IsCheck)
    {
        Debug.Log("SetWelmezaNoticeInfoDay : index = " + index + ", IsCheck = " + IsCheck);
        if (index > listNotice.Count - 1)
            return;

        Debug.Log("before : " + listNotice[index].day + ", after = " + DateTime.Now.DayOfYear);

        // Checking records today so the notice is hidden for the rest of the day; unchecking
        // stores 0 so it shows again.
        if (IsCheck)
            listNotice[index].day = DateTime.Now.DayOfYear;
        else
            listNotice[index].day = 0;

        // Persisted under the same "Notice_" + idx key that the parser reads back.
        PlayerPrefs.SetString("Notice_" + listNotice[index].idx, listNotice[index].day.ToString());
    }
#endregion
}
