using System;
using UnityEngine;

/// <summary>
/// Lets Unity serialize these public fields when the class is nested.
/// </summary>
[Serializable]
public class BagItemData
{
    /// <summary>
    /// Inside this class, Type resolves to the nested enum, not System.Type.
    /// </summary>
    public Type _type;
    public int _id;
    public int _amount;

    public enum Type
    {
        Clerk,
        Gift,
        Equip,
        Dress,
        Card,
        Banana,
        Item
    }
}
