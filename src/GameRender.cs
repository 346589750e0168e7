/// <summary>
/// A world object that reacts to a tap; GameRenderManager calls OnClick on the collider's object.
/// </summary>
public interface GameRender
{
    void OnClick();
}
