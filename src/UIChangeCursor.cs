/*
 * Shows a cursor texture loaded from Resources while the pointer is over this object, through
 * EventTriggerListener, and restores the default cursor on exit.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChangeCursor : MonoBehaviour {
    [HideInInspector]
    public Texture2D cursorTexture;
    [HideInInspector]
    public CursorMode cursorMode;
    [HideInInspector]
    public Vector2 hotSpot = Vector2.zero;

    // Use this for initialization
    void Awake () {
        cursorTexture = Resources.Load("UI/common") as Texture2D;
        EventTriggerListener.Get(this.gameObject).onEnter += OnMouseEnter;
        EventTriggerListener.Get(this.gameObject).onExit += OnMouseExit;
    }

    void OnMouseEnter(GameObject obj)
    {
        Cursor.SetCursor(cursorTexture, hotSpot, cursorMode);
    }

    void OnMouseExit(GameObject obj)
    {
        // A null texture restores the system default cursor.
        Cursor.SetCursor(null, Vector2.zero, cursorMode);
    }
}
