using System;

/// <summary>
/// Ad and prompt switches from the remote config (DataManager.LoadConfig); the field names are
/// the remote keys. The three win weights are relative.
/// </summary>
[Serializable]
public class RemoteAdCfg
{
    public int ad_rv_hint_free_levels;
    public float ad_rv_winlose_win_spin;
    public float ad_rv_winlose_win_coin;
    public float ad_rv_winlose_win_nothing;
    public int if_rate_us;
}
