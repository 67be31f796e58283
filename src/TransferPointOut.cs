/*
 * Teleporter exit marker; TransferPointIn pairs with it by matching tType.
 */
using UnityEngine;

public class TransferPointOut : MonoBehaviour
{
    public TransferType tType;

}
