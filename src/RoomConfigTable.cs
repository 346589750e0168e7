public class RoomConfigTable
{
    /// <summary>
    /// Room levels (CfgLodger.room_require 1..3); the top level has a bath.
    /// </summary>
    public enum RoomType
    {
        BathHall = 3,
    }
}
