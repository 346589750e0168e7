
/// <summary>
/// Check always reports that no event is available, and TakeEvent does nothing.
/// </summary>
public class EventController
{
    //检测是否有事件可以调用
    public static bool Check()
    {
        return false;
    }
    //调用事件后的处理
    public static void TakeEvent()
    {
    }
}
