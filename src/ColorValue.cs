/*
 * A ScriptableObject asset holding one reactive Color that components can share and observe.
 */
using UniRx;
using UnityEngine;

[CreateAssetMenu(fileName = "ColorValue", menuName = "Data/ColorValue", order = 0)]
public class ColorValue : ScriptableObject
{
    public ColorReactiveProperty prop = new ColorReactiveProperty();
}
