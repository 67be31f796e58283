/*
 * Serializable models for the ad config JSON: an AdConfig holds networks, each network holds
 * AdUnit entries, and each AdUnit maps its raw type and name strings to enums. AdMessage pairs one
 * SDK event with the unit it concerns.
 */
using System;
using System.Collections.Generic;
[Serializable]
public class AdUnit
{
    public string name;
    public string type;
    public string unit_id;
    public string source;

    /// <summary>
    /// Exact, case-sensitive match on the config's type string; anything else, including null,
    /// gives UNKNOWN. Example: "inter" gives INTERSTITIAL, while "Inter" gives UNKNOWN.
    /// </summary>
    public AdType AdType
    {
        get
        {
            if ("banner".Equals(type))
            {
                return AdType.BANNER;
            }
            else if ("inter".Equals(type))
            {
                return AdType.INTERSTITIAL;
            }
            else if ("rewarded".Equals(type))
            {
                return AdType.REWARDVIDEO;
            }
            else if ("native".Equals(type))
            {
                return AdType.NATIVE;
            }
            else
            {
                return AdType.UNKNOWN;
            }
        }
    }

    /// <summary>
    /// Same exact matching on the placement name; AdController resolves SDK placements by this same
    /// name field.
    /// </summary>
    public AdName AdName
    {
        get
        {
            if ("Reward".Equals(name))
            {
                return AdName.Reward;
            }
            else if ("Inter_win".Equals(name))
            {
                return AdName.Inter_win;
            }
            else if ("Inter_fail".Equals(name))
            {
                return AdName.Inter_fail;
            }
            else if ("Inter_restart".Equals(name))
            {
                return AdName.Inter_restart;
            }
            else if ("Native_pause".Equals(name))
            {
                return AdName.Native_pause;
            }
            else if ("Native_exit".Equals(name))
            {
                return AdName.Native_exit;
            }
            else if ("Banner".Equals(name))
            {
                return AdName.Banner;
            }
            else
            {
                return AdName.UNKNOWN;
            }
        }
    }
}
[Serializable]
public class AdNetwork
{
    public string source;
    public string app_id;
    public List<AdUnit> units;
}
[Serializable]
public class AdConfig
{
    public string app_id;
    public string ad_version;
    public List<AdNetwork> ads;
}
public class AdMessage
{

    /// <summary>
    /// The error fields default to 0 and an empty string for actions that are not errors.
    /// </summary>
    public AdMessage(AdAction action, AdUnit adUnit, int errorCode = 0, String errorMessage = "")
    {
        this.action = action;
        this.adUnit = adUnit;
        this.errorCode = errorCode;
        this.errorMessage = errorMessage;
    }

    public AdAction action;
    public AdUnit adUnit;
    public int errorCode;
    public String errorMessage;
}
