using System;
using UnityEngine;

/// <summary>
/// Daily allowances (VIP hints, free spins), refilled on the first login of each local day, and
/// the first login day. Kept in PlayerPrefs.
/// </summary>
public class LoginStore
{
    public int VIPHintTimes;
    public int freeSpinTimes;
    private int firstLoginDay;
    private int loginDay;

    public LoginStore(int dailyVIPHintTimes, int dailyFreeSpinTimes)
    {
        loginDay = (int)(DateTime.Now.Date - new DateTime(1970, 1, 1)).TotalDays;
        firstLoginDay = PlayerPrefs.GetInt("FirstLoginDay", loginDay);
        bool newDay = PlayerPrefs.GetInt("LoginDay", -1) != loginDay;
        VIPHintTimes = newDay ? dailyVIPHintTimes : PlayerPrefs.GetInt("VIPHintTimes", 0);
        freeSpinTimes = newDay ? dailyFreeSpinTimes : PlayerPrefs.GetInt("FreeSpinTimes", 0);
        PlayerPrefs.SetInt("FirstLoginDay", firstLoginDay);
        PlayerPrefs.SetInt("LoginDay", loginDay);
        Save();
    }

    public void SubVIPHintTimes()
    {
        VIPHintTimes = Mathf.Max(0, VIPHintTimes - 1);
        Save();
    }

    public void SubFreeSpinTimes()
    {
        freeSpinTimes = Mathf.Max(0, freeSpinTimes - 1);
        Save();
    }

    /// <summary>
    /// True once this login is on a later day than the first one.
    /// </summary>
    public bool IsOverDay()
    {
        return loginDay > firstLoginDay;
    }

    private void Save()
    {
        PlayerPrefs.SetInt("VIPHintTimes", VIPHintTimes);
        PlayerPrefs.SetInt("FreeSpinTimes", freeSpinTimes);
        PlayerPrefs.Save();
    }
}
