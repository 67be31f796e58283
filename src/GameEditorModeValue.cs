/*
 * A ScriptableObject asset holding the editor status as a reactive property. The non-generic
 * [Serializable] subclass lets Unity serialize it and show it in the inspector.
 */
using System;
using UniRx;
using UnityEngine;

[Serializable]
public class GameEditorRProperty : ReactiveProperty<GameEditorStatus>
{
    public GameEditorRProperty()
    {
    }

    public GameEditorRProperty(GameEditorStatus initialValue) : base(initialValue)
    {
    }
}

[CreateAssetMenu(fileName = "GameEditorValue", menuName = "Data/Control/GameEditorValue", order = 0)]
public class GameEditorValue : ScriptableObject
{
    public GameEditorRProperty prop = new GameEditorRProperty();
}
