/*
 * Slants the glyphs of a uGUI Text so each line rises or falls at the angle _angle. After the base
 * Text builds its mesh, OnPopulateMesh takes the x of the first vertex and the tangent of _angle,
 * then lifts each vertex by that tangent times its horizontal distance from the matching corner of
 * its line's first glyph quad. OnEnable also clears _skewInit, and the four corner offset
 * properties mark the graphic dirty when assigned.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent, RequireComponent(typeof(RectTransform), typeof(CanvasRenderer)), AddComponentMenu("UI/UISkewText", 99), ExecuteInEditMode]
public class UISkewText : Text
{
    public float _angle;
    protected float _startX;
    protected float _tan;
    protected bool _skewInit = false;

    private Vector3 offsetLeftButtom = Vector3.zero;
    private Vector3 offsetRightButtom = Vector3.zero;
    private Vector3 offsetLeftTop = Vector3.zero;
    private Vector3 offsetRightTop = Vector3.zero;
    public Vector3 OffsetLeftButtom
    {
        get
        {
            return offsetLeftButtom;
        }

        set
        {
            offsetLeftButtom = value;
            SetAllDirty();
        }
    }

    public Vector3 OffsetRightButtom
    {
        get
        {
            return offsetRightButtom;
        }

        set
        {
            offsetRightButtom = value;
            SetAllDirty();
        }
    }

    public Vector3 OffsetLeftTop
    {
        get
        {
            return offsetLeftTop;
        }

        set
        {
            offsetLeftTop = value;
            SetAllDirty();
        }
    }

    public Vector3 OffsetRightTop
    {
        get
        {
            return offsetRightTop;
        }

        set
        {
            offsetRightTop = value;
            SetAllDirty();
        }
    }

    /// <summary>
    /// Picks a corner offset from the vertex's place in its four-vertex quad: remainder 0 is
    /// top-left, 1 top-right, 2 bottom-right and 3 bottom-left.
    /// </summary>
    private Vector3 GetOffsetVector(int i)
    {
        if(i % 4 == 0)
        {
            return offsetLeftTop;
        }
        else if (i % 4 == 1)
        {
            return offsetRightTop;
        }
        else if (i % 4 == 2)
        {
            return offsetRightButtom;
        }
        
        return offsetLeftButtom;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        _skewInit = false;
    }
    public override void SetVerticesDirty()
    {
        _skewInit = false;
        base.SetVerticesDirty();
    }
    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        base.OnPopulateMesh(toFill);
        int count = toFill.currentVertCount;
        if (count > 0)
        {
            float lastY = 0;
            int lastIndex = 0;
            if (!_skewInit)
            {
                _skewInit = true;
                float xx = 0;
                // Finds the first vertex whose x differs from vertex 0 and keeps that gap as xx;
                // if every vertex shares one x, xx stays 0.
                for (int i = 0; i < count; i++)
                {

                    UIVertex vText = new UIVertex();
                    toFill.PopulateUIVertex(ref vText, i);
                    if (i == 0)
                    {
                        _startX = vText.position.x;
                    }
                    else if (_startX != vText.position.x)
                    {
                        xx = Mathf.Abs(_startX - vText.position.x);
                        break;
                    }
                }
                // _tan and the corner offsets are measured again whenever the vertices are dirtied,
                // so a change to _angle shows only after the next vertex rebuild.
                _tan = Mathf.Tan(_angle * Mathf.Deg2Rad);
                
                // Writes the backing fields directly, so unlike the property setters this does not
                // dirty the graphic again while the mesh is being built.
                offsetRightButtom.y = offsetRightTop.y = _tan * xx;
            }

            for (int i = 0; i < count; i++)
            {
                UIVertex vText = new UIVertex();
                toFill.PopulateUIVertex(ref vText, i);
                if (i == 0)
                {
                    lastY = vText.position.y;
                }

                if (vText.position.x != _startX)
                {
                    UIVertex hText = new UIVertex();


                    // Remainders 1 and 2 are right-hand corners, so they measure against the right
                    // corner of the line's first quad at lastIndex+1; left-hand corners measure
                    // against lastIndex. Vertices at the starting x are never moved.
                    if (i % 4 == 2 || i % 4 == 1)
                    {
                        toFill.PopulateUIVertex(ref hText, lastIndex+1);
                    }
                    else
                    {
                        toFill.PopulateUIVertex(ref hText, lastIndex);
                    }


                    // Worked: with _angle 10, _tan is about 0.176, so a vertex 100 units right of
                    // its reference corner rises about 17.6 units; a negative angle lowers it
                    // instead.
                    vText.position.y += (_tan ) * Mathf.Abs( vText.position.x - hText.position.x);
                }
                else if(i % 4 == 0 && vText.position.y != lastY)
                {
                    // A quad's first vertex back at the starting x with a new y starts a new line,
                    // so later vertices skew from that line's first quad.
                    lastY = vText.position.y;
                    lastIndex = i;
                }
                
                toFill.SetUIVertex(vText, i);
            }

        }
    }

}
