/*
 * Shares one observable int between objects, such as the gold DataManager seeds.
 */
using UniRx;
using UnityEngine;

[CreateAssetMenu(fileName = "IntValue", menuName = "Data/IntValue", order = 0)]
public class IntValue : ScriptableObject
{
    public IntReactiveProperty prop = new IntReactiveProperty();
}
