public class ApartmentEvent
{
    /// <summary>
    /// Behavior IDs during which the room hides its bed or tool, as AnimFrameController does.
    /// </summary>
    public enum LodgerBehavior
    {
        Event_Out = 10002,          //蹲厕所
        Event_SleepNight = 10012,   //睡觉
        Event_Date = 10018,         //看手机
    }
}
