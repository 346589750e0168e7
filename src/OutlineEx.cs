using UnityEngine;

/// <summary>
/// Outline effect of a UI graphic; OutlineColor is the colour it draws the outline in.
/// </summary>
public class OutlineEx : MonoBehaviour
{
    public Color OutlineColor = Color.black;
}
