using UniRx;
using UnityEngine;

/// <summary>
/// A signal with no value (e.g. a line finished drawing).
/// </summary>
[CreateAssetMenu(fileName = "UnitValue", menuName = "Data/UnitValue", order = 0)]
public class UnitValue : ScriptableObject
{
    public Subject<Unit> prop = new Subject<Unit>();
}
