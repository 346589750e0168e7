	/// <summary>
	/// Ranges: 1-12 house and nearby places, 50-53 special scenes, 101-103 protagonist rooms.
	/// </summary>
	public enum EnumArea {
		Invalid = -1,   //no map: paths start from Outside
		MainRoof = -1,  //no map of its own: uses the Outside map
		NONE    = 0,
		Hall    = 1,    //玄关
		Parking = 2,    //车库
		Food    = 3,    //餐厅
		Stage   = 4,    //KTV
		Gym     = 5,    //健身房
		Joy     = 6,    //游戏厅
		Living  = 7,    //客厅
		Outside = 8,    //户外
		Roof	= 9,    //屋顶
		Coffee  = 10,   //咖啡厅
		Station = 11,   //车站
		Car     = 12,   //婚车
		WorldMap    = 50,   //世界进度图
		Wedding     = 51,   //婚礼现场
		Achive      = 52,   //记忆相册 
		CatBoat     = 53,   //猫咪客栈
		Room1   = 101,  //主角房间1
		Room2   = 102,  //主角房间2
		Room3   = 103,  //主角房间3
	}
