/*
 * Post-processes this camera's image by passing the rendered frame through the assigned material
 * onto the destination.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class PostCameraEffect : MonoBehaviour
{
    public Material mat;
    public Color colorClear;
    public Color colorFill;

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        mat.mainTexture = source;
        Graphics.Blit(source, destination, mat);
    }
}
