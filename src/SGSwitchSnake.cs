/*
 * Runs a snake game on a UI grid where every step is 30 units. Start resets the score, and Init
 * binds the SGSwitchManager callbacks, builds a fresh snake from a prefab, places the fruit and
 * starts the She_Move coroutine. That coroutine calls Move_1 every she_Speed seconds while isStop
 * is false. Move_1 shifts the body and then calls IF_End, which ends the game, or eats the fruit,
 * grows the snake and reports the score. Keyboard keys in Update and the manager callbacks both go
 * through OnClick_BtnFangXiang, which turns the snake and takes one step at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SGSwitchSnake : MonoBehaviour
{

	void Start()
	{
		i_Nunber = 0;
		Init();
	}

	/// <summary>
	/// 初始化
	/// </summary>
	private void Init()
	{
		//绑定本地玩法按钮监听
		SGSwitchManager.Instance._onLeftDown = OnLeft;
		SGSwitchManager.Instance._onRightDown = OnRight;
		SGSwitchManager.Instance._onUpClick = OnUp;
		SGSwitchManager.Instance._onDownClick = OnDown;

		//清空数据
		img_GuoZi.transform.SetParent(t_SheParent);

		// The fruit was moved out to t_SheParent first, so destroying the previous snake's
		// container on a restart does not destroy the fruit with it.
		if (sheListChild.Count > 0)
		{
			Destroy(sheListChild[0].parent.gameObject);
		}
		
		sheListChild.Clear();

		//实例化一条蛇
		GameObject go = Instantiate(she_NewRes);
		go.transform.SetParent(t_SheParent);
		go.GetComponent<RectTransform>().localScale = Vector3.one;
		go.GetComponent<RectTransform>().anchoredPosition = new Vector2(15.0f, 15.0f);
		// Segments are listed in child order, so the prefab's first child becomes the head at
		// index 0.
		for (int i = 0; i < go.transform.childCount; i++)
			sheListChild.Add(go.transform.GetChild(i).GetComponent<RectTransform>());
		//蛇头
		she_Tou = sheListChild[0];
		//果子初始化
		img_GuoZi.transform.SetParent(she_Tou.parent);
		// The fruit is placed after the list is filled, so Get_Position can avoid every cell the
		// new snake covers.
		GuoZi_RandomPosition();
		//初始速度值
		v2_MoveValue = new Vector2(-i_MoveSize, 0);
		// This overrides the field initializer, so every game starts by moving left.
		isStop = false;
      //蛇移动
      StartCoroutine("She_Move");
    }

	/// <summary>
	/// The else-if chain handles at most one direction key per frame, mapping W, S, A and D to
	/// codes 1 to 4.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.W))
			OnClick_BtnFangXiang(1);
		else if (Input.GetKeyDown(KeyCode.S))
			OnClick_BtnFangXiang(2);
		else if (Input.GetKeyDown(KeyCode.A))
			OnClick_BtnFangXiang(3);
		else if (Input.GetKeyDown(KeyCode.D))
			OnClick_BtnFangXiang(4);
	}

	/// <summary>
	/// The loop only checks isOver, and isStop pauses steps without leaving it; on game over,
	/// IF_End ends it with StopCoroutine, which needs the same string name used in StartCoroutine.
	/// </summary>
	IEnumerator She_Move()
	{
		while (!isOver)
		{
			if(!isStop)
				Move_1();

			yield return new WaitForSeconds(she_Speed);
		}
		yield return null;
	}

	/// <summary>
	/// 蛇移动
	/// </summary>
	public void Move_1()
	{
		// Each segment takes the cell its predecessor held before this step: with head (0,0), body
		// (30,0),(60,0) moving left, the result is head (-30,0), body (0,0),(30,0).
		Vector2 v2_OldpPs = she_Tou.anchoredPosition;
      she_Tou.anchoredPosition += v2_MoveValue;
		for (int i = 1; i < sheListChild.Count; i++)
		{
			Vector2 temp = sheListChild[i].anchoredPosition;
			sheListChild[i].anchoredPosition = v2_OldpPs;
			v2_OldpPs = temp;
		}
		IF_End();
	}

	/// <summary>
	/// 游戏结束判断
	/// </summary>
	public void IF_End()
	{
		// Setting isStop also makes OnClick_BtnFangXiang ignore further input after a collision.
		if (IF_End_1() || IF_End_2())
		{
			//速度归零
			StopCoroutine("She_Move");
			//刷新游戏结果
			SGSwitchManager.Instance.ShowGameResult(SGSwitchManager.Game.Snake);
			isStop = true;
		}

		// The cast truncates, so any distance below 1 counts as reaching the fruit.
		if ((int)Vector2.Distance(she_Tou.anchoredPosition, img_GuoZi.anchoredPosition) == 0)
		{
			// The new fruit cell is chosen before the new segment exists, but that segment sits on
			// the tail's cell, which is already avoided.
			i_Nunber++;
			GuoZi_RandomPosition();
			//蛇身加长
			She_ADD(); 
		}
		else if (sheListChild.Count == 1000)
		{
			//速度归零
			StopCoroutine("She_Move");
			//刷新游戏结果
			SGSwitchManager.Instance.ShowGameResult(SGSwitchManager.Game.Snake);
		}
		//刷新分数
		SGSwitchManager.Instance.UpdateScore(i_Nunber);
	}

	/// <summary>
	/// 判断在移动过程中会不会撞到自己
	/// </summary>
	private bool IF_End_1()
	{
		// Index 1 always holds the head's previous cell, one step of 30 away, so checks begin at
		// 2.
		for (int i = 2; i < sheListChild.Count; i++)
		{
			if (she_Tou.anchoredPosition == sheListChild[i].anchoredPosition)
				return true;
		}
		return false;
	}

	/// <summary>
	/// 游戏结束判断
	/// </summary>
	private bool IF_End_2()
	{
		// The head may reach ±480 and still be inside; one step beyond, for example x = -510, ends
		// the game.
		if (Mathf.Abs(she_Tou.anchoredPosition.x) > 480 || Mathf.Abs(she_Tou.anchoredPosition.y) > 480)
			return true;
		return false;
	}

	public void She_ADD()
	{
		// The new segment starts on top of the tail and separates on the next Move_1, when it
		// takes the tail's old cell.
		GameObject go = Instantiate(sheResGm);
		go.transform.SetParent(she_Tou.parent);
		go.GetComponent<RectTransform>().localScale = Vector3.one;
		go.GetComponent<RectTransform>().anchoredPosition = sheListChild[sheListChild.Count - 1].anchoredPosition;
		sheListChild.Add(go.GetComponent<RectTransform>());
	}

	public void OnClick_Btn_Quit()
	{
		Application.Quit();
	}

	/// <summary>
	/// 果子位置
	/// </summary>
	private void GuoZi_RandomPosition()
	{
		img_GuoZi.anchoredPosition = Get_Position();
	}

	private Vector2 Get_Position()
	{
		// Integer Random.Range excludes the upper bound, so each axis is a multiple of 30 from
		// -480 to 450, all inside the IF_End_2 bounds.
		Vector2 v2 = new Vector2(i_MoveSize * UnityEngine.Random.Range(-16, 16), i_MoveSize * UnityEngine.Random.Range(-16, 16));
		int num = 0;
		for (int i = 0; i < sheListChild.Count; i++)
		{
			if (sheListChild[i].anchoredPosition == v2)
			{
				num++;
				break;
			}
		}
		//如果果子产生的位置是在错误的点，直接递归到没问题为止
		if (num > 0)
		{
			// A fruit that lands on any segment is redrawn by recursion until a free cell turns
			// up.
			v2 = Get_Position();
		}
		return v2;
	}

	#region 移动方向按钮
	private void OnUp()
	{
		OnClick_BtnFangXiang(1);
	}

	private void OnDown()
	{
		OnClick_BtnFangXiang(2);
	}

	private void OnLeft()
	{
		OnClick_BtnFangXiang(3);
	}

	private void OnRight()
	{
		OnClick_BtnFangXiang(4);
	}
	//点击方向键 1 上 2 下 3 左 4 右
	public void OnClick_BtnFangXiang(int i_Fx)
	{
		// After game over, every direction input is ignored.
		if (isStop == false)
		{
			switch (i_Fx)
			{
				case 1:
            // Moving horizontally or already up gives up; moving down keeps y at -30, so a
            // reversal is blocked. For example, (-30,0) becomes (0,30), but (0,-30) stays (0,-30).
            v2_MoveValue.y = (
									v2_MoveValue.x == -i_MoveSize || v2_MoveValue.x == i_MoveSize || v2_MoveValue.y == i_MoveSize)
									? i_MoveSize : -i_MoveSize;
                v2_MoveValue.x = 0;
                break;
				case 2:
					v2_MoveValue.y = (
									v2_MoveValue.x == -i_MoveSize || v2_MoveValue.x == i_MoveSize || v2_MoveValue.y == -i_MoveSize)
									? -i_MoveSize : i_MoveSize;
					v2_MoveValue.x = 0;
					break;
				case 3:
					v2_MoveValue.x = (
                    v2_MoveValue.y == -i_MoveSize || v2_MoveValue.y == i_MoveSize || v2_MoveValue.x == -i_MoveSize)
									? -i_MoveSize : i_MoveSize;
                v2_MoveValue.y = 0;
                break;
				case 4:
					v2_MoveValue.x = (
								v2_MoveValue.y == -i_MoveSize || v2_MoveValue.y == i_MoveSize || v2_MoveValue.x == i_MoveSize)
								? i_MoveSize : -i_MoveSize;
					v2_MoveValue.y = 0;
					break;
				default:
					return;
			}
			// isStop is raised while the immediate step runs so the coroutine does not also move
			// during it; it is lowered afterwards unless that step ended the game.
			isStop = true;
			// A turn moves the snake at once, in addition to its timed steps.
			Move_1();
			isStop = IF_End_1() || IF_End_2();
		}
	}
	#endregion
	//缓存坐标
	[SerializeField]
	Vector2 v2_MoveValue = new Vector2(0, i_MoveSize);
	//蛇为
	[SerializeField]
	List<RectTransform> sheListChild = new List<RectTransform>();
	List<Vector2> listStartV2 = new List<Vector2>();
	/// <summary>
	/// 游戏是否结束
	/// </summary>
	public bool isOver;
    public bool isStop;
    //标识预制
    public GameObject sheResGm;
	public RectTransform she_Tou;
	public GameObject she_NewRes;
	public RectTransform img_GuoZi;
	public Transform t_SheParent;
	RectTransform[] sheStartRectTAry;
	[SerializeField]
	float she_Speed = 0.1f;
	/// <summary>
	/// Grid cell size, used for steps, turns and fruit placement.
	/// </summary>
	const int i_MoveSize = 30;
	int i_Nunber;
}
