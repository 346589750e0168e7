/// <summary>
/// Serializable notice entry: a notice type, a float and a byte parameter, and a read flag.
/// </summary>
[System.Serializable]
public class ApartmentNoticeData
{
    public enum NoticeType
    {
        Activity, Thief, Clean, Ads, Marry, ActivityFail, ActivityGreat, ThiefGift, ThiefEquip, ThiefCat, ThiefMiss, ThiefCatch, CatLost = 100
    }
    public NoticeType _type;
    public float _param;
    public byte _param2;
    public bool _read;
}
