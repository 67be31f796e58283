/*
 * A ScriptableObject asset holding one reactive ContactPoint2D, so components can publish and
 * observe a 2D collision contact.
 */
using UniRx;
using UnityEngine;

[CreateAssetMenu(fileName = "ContactPoint2DValue", menuName = "Data/ContactPoint2DValue", order = 0)]
public class ContactPoint2DValue : ScriptableObject
{
    public ReactiveProperty<ContactPoint2D> prop = new ReactiveProperty<ContactPoint2D>();
}
