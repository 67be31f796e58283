/*
 * Shares one observable Vector3 between objects as a single ScriptableObject asset.
 */
using UniRx;
using UnityEngine;

[CreateAssetMenu(fileName = "PositionValue", menuName = "Data/PositionValue", order = 0)]
public class PositionValue : ScriptableObject
{
    public Vector3ReactiveProperty prop = new Vector3ReactiveProperty();
}
