using UnityEngine;

/// <summary>
/// The roller's prizes, one per slot, filled from LuckyRollerCfg.json.
/// </summary>
[CreateAssetMenu(fileName = "LuckyRollerCfg", menuName = "Data/LuckyRollerCfg", order = 0)]
public class LuckyRollerCfg : ScriptableObject
{
    public PrizeCfg[] cfgs;
}
