/*
 * Pairs one EnumCondition value with an array of float parameters.
 */
using UnityEngine;

public class ConditionData
{
    public EnumCondition condition;
    /// <summary>
    /// Nothing here sets this array's length or checks it for null.
    /// </summary>
    public float[] param;
}
