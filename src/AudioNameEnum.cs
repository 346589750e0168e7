/// <summary>
/// Gives each sound a fixed integer id, grouped by range: interface effects from 1, voice clips
/// from 101, and day background music from 1000.
/// </summary>
public enum AudioNameEnum {
	Click = 1,
	Back = 2,
	ClickClerk = 3,
	CollectMoney = 4,
	Page = 5,
	Door = 6,
	Compose = 7,
	Outside = 8,
	Wedding = 9,
	WishStart = 10,
	WishFinish = 11,

	/// <summary>
	/// Voice ids skip some numbers, so they are not contiguous.
	/// </summary>
	Voice_Dog = 101,
	Voice_Barbecue = 102,
	Voice_Eggs = 104,
	Voice_Shower = 105,
	Voice_Bathtub = 106,
	Voice_Snore_1 = 107,
	Voice_Snore_2 = 108,
	Voice_Teeth = 109,
	Voice_Soul = 112,
	Voice_Fragment = 113,
	Voice_Catboat = 114,
	Voice_Offline = 115,

	BGM_Day_1 = 1000,
	BGM_Day_2 = 1001,
	BGM_Day_3 = 1002,
}
