/*
 * A ScriptableObject asset holding one reactive float that components can share and observe.
 */
using UniRx;
using UnityEngine;

[CreateAssetMenu(fileName = "FloatValue", menuName = "Data/FloatValue", order = 0)]
public class FloatValue : ScriptableObject
{
    public FloatReactiveProperty prop = new FloatReactiveProperty();
}
