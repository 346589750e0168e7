/*
 * Keeps one WebSocket connection to a game server, sends JSON requests built by string
 * concatenation, and turns replies into main-thread work. The function name in each reply picks
 * the handler. loginByCode either reports a failure or tells the start screen that login
 * succeeded, and loadArchive rebuilds the money, creation time and apartments of GameData.
 * Handlers only enqueue Actions into _callbacks, and Update drains them one per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using UnityEngine;
using WebSocketSharp;

public class WebSocketManager : SingletonMonoBehaviour<WebSocketManager>
{
	public string url = "ws://game-server.example:9000";
	protected WebSocket ws;
	protected string user = "Test00000001";
	/// <summary>
	/// A concurrent queue, because MessageHandle enqueues from the socket's event thread while
	/// Update dequeues on the main thread.
	/// </summary>
	protected ConcurrentQueue<Action> _callbacks;

	protected override void Awake()
	{
		base.Awake();
		_callbacks = new ConcurrentQueue<Action>();
		// Deactivating the object here holds back Start, so no connection is made until something
		// activates it.
		gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start () {
		ws = new WebSocket(url);
		ws.OnOpen += (sockect,e) =>
		{
			Debug.Log("Open");
		};
		ws.OnMessage += MessageHandle;
		ws.OnError += (sender,ex) =>
		{
			Debug.LogError(ex.Message);
		};

		ws.Connect();
	}
	
	// Update is called once per frame
	void Update () {
		Action callback;
		// At most one callback runs per frame: three replies arriving in one frame take three
		// frames to apply.
		if(_callbacks.TryDequeue(out callback))
		{
			callback();
		}
	}

	protected void AddCallback(Action callback)
	{
		_callbacks.Enqueue(callback);
	}

	protected void MessageHandle(object sockect,MessageEventArgs msg)
	{
		Debug.Log("Recived Message");
		Debug.Log(msg.Data);
		// Reads the function name between the six-character prefix {"f":" and the next quote, e.g.
		// {"f":"loadArchive",... gives loadArchive. A message with no later quote makes Substring
		// throw.
		string result = msg.Data.Substring(6,msg.Data.IndexOf("\"",6)-6);
		
		if(result == "loginByCode")
		{
			object content = JsonUtility.FromJson<WebSocketArchive>(msg.Data);
			WebSocketArchive arc = null;
			if(content!=null)
			{
				arc = (WebSocketArchive)content;
			}
			//邮箱与邀请码无应该报告相应的错误。无法通过json数据反馈，所以：d为空的时候，应该要报错，并且提示正确的login信息
			if(arc ==null || arc.d == null || string.IsNullOrEmpty(arc.d._id))
			{
				AddCallback(()=>
				{
				   UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage,"邮箱与邀请码不对应", UIMessageBoxBtnStat.ok, new UIMessageBox.UIDialogCallBack(stat =>
				   {

				   }));
				});
				
				return;
			}

			

		    AddCallback(()=>
			{
			    (UIManager.Instance.GetUI(UIManager.UIType.Start, UIManager.CanvasType.CanvasNormal) as UIStart).LoginSuccess();
			});
		}
		else if(result == "loadArchive")
		{
			// The archive is parsed here; GameManager data is replaced through the callback queue, on
			// the main thread.
			WebSocketArchive arc = (WebSocketArchive)JsonUtility.FromJson(msg.Data,typeof(WebSocketArchive));
			AddCallback(()=>
			{
				GameData data = SingletonMonoBehaviour<GameManager>.Instance.game;
				if (data == null)
				{
					Debug.LogError("Load game error.");
					return;
				}
				data.Money = arc.d.money;
				data.CreateTimeStamp = arc.d.createTime;
				data._apartments = new List<ApartmentData>();
				// d, apartments and every rooms array must be non-null, or this callback throws on
				// the main thread.
				for (int i = 0; i < arc.d.apartments.Length; i++)
				{
					//Apartment
					ApartmentData newA = new ApartmentData(new List<int>(arc.d.apartments[i].unlockedArea));
					for (int j = 0; j < arc.d.apartments[i].rooms.Length; j++)
					{
						newA._rooms.Add(new ApartmentRoomData(arc.d.apartments[i].rooms[j].index, arc.d.apartments[i].rooms[j].level)
						{
							Lodger = arc.d.apartments[i].rooms[j].lodger,
							Days = arc.d.apartments[i].rooms[j].days
						});
					}
					newA._unlockedArea = new List<int>(arc.d.apartments[i].unlockedArea);
					newA._stopWorkDays = arc.d.apartments[i].stopWorkDays;
					newA._garbage = arc.d.apartments[i].garbage;
					newA._clerks = new Dictionary<int, AgentClerkData>();

					//过时的店员数据，暂时用新版的晚间活动中招募猫猫来替代
					foreach (var clerk in arc.d.apartments[i].clerks)
					{
					}

					data._apartments.Add(newA);
				}
			});
		}
	}

	protected void Send(string json)
	{
		Debug.Log(json);
		ws.Send(json);
	}

	public void Login(string mail,string code)
	{
		// Both values pass through EscapeJson, so a quote or backslash cannot end the JSON string
		// early.
		Send("{\"f\":\"loginByCode\",\"d\":{ \"email\":\"" + EscapeJson(mail) + "\",\"uuid5\":\"" + EscapeJson(code) +"\"}}");
	}

	public void CreateArchive(GameData game)
	{
		// The fragment from GetJsonFromGameData is spliced in after the uuid member and a comma.
		Send("{\"f\":\"createArchive\",\"d\":{ \"uuid\":\"" + user + "\"," + GetJsonFromGameData(game) + "}}");
	}

	public void LoadArchive()
	{
		Send("{\"f\":\"loadArchive\",\"d\":{ \"uuid\":\"" + user + "\"}}");
	}

	public void SaveArchive(GameData game)
	{
		Send("{\"f\":\"saveArchive\",\"d\":{ \"uuid\":\"" + user + "\"," + GetJsonFromGameData(game) + "}}");
	}

	private string GetJsonFromGameData(GameData game)
	{
		string json = "";
		return json;
	}

	private void LoadGameDataFromJson(string json)
	{
	}

	private static string EscapeJson(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return "";
		}
		// Backslashes are doubled before quotes are escaped. In the reverse order, the backslash
		// added for each quote would be doubled too. Example: a"b becomes a\"b.
		return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
	}
}
