	public enum EnumActivityType {
		/// <summary>
		/// NONE is 0, so an unset field of this type reads as NONE.
		/// </summary>
		NONE = 0,
		Sport = 1,      //运动
		Art = 2,        //艺术
		Animal = 3,     //萌宠
		Plant = 4,      //植物
		Food = 5,       //美食
		Life = 6,       //生活
		Tech = 7,       //科技
		TwoDimension = 8, //二次元
		Relax = 9,      //休闲 
		Visit = 10,     //打卡
	}
