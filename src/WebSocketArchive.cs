/*
 * Mirrors the JSON the server sends: f names the request and d holds the save. JsonUtility fills
 * these [Serializable] classes by matching field names to JSON keys, so a renamed field is left at
 * its default. WebSocketManager reads money, createTime and, for each apartment, its rooms,
 * unlocked areas, stop-work days and garbage.
 */
using UnityEngine;

[System.Serializable]
public class WebSocketArchive 
{
	/// <summary>
	/// The request name, e.g. loginByCode or loadArchive.
	/// </summary>
	public string f;
	public ArchiveData d;

	[System.Serializable]
	public class ArchiveData
	{
		/// <summary>
		/// WebSocketManager treats an empty or missing _id as a failed login.
		/// </summary>
		public string _id;
		public string uuid;
		public int money;
		/// <summary>
		/// Held as a long and copied into GameData.CreateTimeStamp.
		/// </summary>
		public long createTime;
		public int[] availableClerks;
		public ArchiveApartment[] apartments;
	}

	[System.Serializable]
	public class ArchiveApartment
	{
		public ArchiveRoom[] rooms;
		public int[] unlockedArea;
		public int supplierId;   //大厨家ID
		public int stopWorkDays;       //停工状态持续的天数
		public int garbage;            //垃圾数量
		public ArchiveClerk[] clerks;
		public ArchiveClerkRecord[] clerkRecords;
		public ArchiveLodger[] lodgers;
		public ArchiveLodgerRecord[] lodgerRecords;
		public int[] finishedWorldEventList;        //世界事件已完成列表
		public int[] finishedStoryEventList;            //剧情事件已完成列表
        public ArchiveEvent[] storyEvents;              //当前正在进行的故事事件
        public ArchiveEvent[] worldEvents;
	}

	[System.Serializable]
	public class ArchiveRoom
	{
		/// <summary>
		/// index and level go into the ApartmentRoomData constructor; lodger and days become its
		/// Lodger and Days.
		/// </summary>
		public int index;
		public int level;
		public int lodger;
		public int days;
	}

	[System.Serializable]
	public class ArchiveClerk
	{
		public int templateId;
		public int stateParam;             //参数
		public int work;                 //干什么状态
		public int workTimer;               //工作计时器
		public int workParam;              //参数
		public int reformModule;          //模块效果  
		public int salaryDateCounter;   //领取薪水天数计时器
	}

	[System.Serializable]
	public class ArchiveClerkRecord
	{
		public int clerkId;
		public int hireCount;               //雇佣次数
	}

	[System.Serializable]
	public class ArchiveLodger
	{
		public int templateId;
		public float satisfaction;
		public int rentDays;               //租住天数
	}

	[System.Serializable]
	public class ArchiveLodgerRecord
	{
		public int lodgerId;
		public int leaveDay;            //最后一次离开的日期
		public float satisfaction;          //离开时的满意度
		public int[] unlockedStories;           //达到条件之后获得的故事名称，会在房客情报界面显示
	}

	[System.Serializable]
	public class ArchiveEvent
	{
		public int eventId;                   //事件ID
		public int day;                       //触发日期
		public int choice;                    //玩家选择的选项
		public int[] choices;                   //本事件所有他的选项内容
	}


}
