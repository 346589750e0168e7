/*
 * Base class for panels managed by UIManager. It records which canvas a panel belongs to and
 * reparents it there. Open brings the panel to the front and shows it, and Hide or ResetWorld
 * deactivates it. Subclasses extend Open with their own refresh. Images in _dynamicImage can be
 * set to keep their aspect ratio at Start, before UIManager adjusts them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBase : MonoBehaviour
{
    public UIManager.UIType _type;
    public List<Image> _dynamicImage;
    public bool _dynamicAspect = true;

    protected UIManager.CanvasType _canvas;

    protected virtual void Start()
    {
        // Aspect is forced only when the flag is set, but ResetDynamicImage runs either way.
        if (_dynamicAspect && _dynamicImage != null)
        {
            foreach (Image image in _dynamicImage)
            {
                image.preserveAspect = true;
            }
        }
        ResetDynamicImage();
    }

    public virtual void ResetDynamicImage()
    {
        SingletonMonoBehaviour<UIManager>.Instance.ResetUIDynamicImage(_dynamicImage);
    }

    public virtual void OnApartmentReset()
    {
        // Empty
    }

    public virtual void SetCanvas(UIManager.CanvasType canvas)
	{
        _canvas = canvas;
        Utility.SetParent(transform, SingletonMonoBehaviour<UIManager>.Instance.GetCanvas(canvas));
    }

    public UIManager.CanvasType GetCanvas()
    {
        return _canvas;
    }

    public virtual void Open(params object[] param)
    {
        // As the last sibling, the panel draws in front of the other panels on the same canvas.
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
    }

    public virtual void ResetWorld()
    {
        Hide();
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void Refresh()
    {
        // Empty
    }
}
