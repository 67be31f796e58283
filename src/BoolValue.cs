/*
 * A ScriptableObject asset holding one reactive bool that components can share and observe.
 */
using UniRx;
using UnityEngine;

[CreateAssetMenu(fileName = "BoolValue", menuName = "Data/BoolValue", order = 0)]
public class BoolValue : ScriptableObject
{
    public BoolReactiveProperty prop = new BoolReactiveProperty();
}
