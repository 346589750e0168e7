/*
 * Editor tile that tracks whether it is passable and tints its sprite half-transparent white when
 * passable, red when not.
 */
using UnityEngine;

public class MapEditorTile : MonoBehaviour
{
    public SpriteRenderer _sprite;
    public EnumArea _access;

    public bool _passable { get; private set; }

    [ContextMenu("Change Passable")]
    public void ChangePassable()
    {
        _passable = !_passable;
        ChangeColor();
    }

    /// <summary>
    /// Unlike ChangePassable, this leaves the sprite color unchanged until ChangeColor is called.
    /// </summary>
    public void SetPassable(bool passable)
    {
        _passable = passable;
    }

    public void ChangeColor()
    {
        var color = _passable ? Color.white : Color.red;
        color.a = 0.5f;
        _sprite.color = color;
    }
}
