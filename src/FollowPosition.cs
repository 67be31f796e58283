/*
 * Moves this object to every position published by posStream, and the subscription ends when this
 * component is destroyed.
 */
using System;
using UniRx;
using UnityEngine;

public class FollowPosition : MonoBehaviour
{
    public PositionValue posStream;
     void Start()
    {
        posStream.prop.Subscribe(p =>
        {
            transform.position = p;
        })
        .AddTo(this);
    }
}
