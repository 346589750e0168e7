/*
 * Turns a room tile into a double-click target. Each click counts up and rearms a 0.5-second
 * window, Update resets the count when the window expires, and the second click inside the window
 * opens the room.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIApartmentRoomIem : MonoBehaviour
{
	public const int CLICK_TIMES_TO_OPEN = 2;
	public const float CLICK_DELTA_TIME = 0.5f;

	public Image _bg;
	public Image _detail;

	protected int _roomIndex;
	protected int _clickCount;
	protected float _timer;
	#region Unity Method
	void Update()
	{
		if (_timer > 0)
		{
			_timer -= Time.deltaTime;
			if (_timer <= 0)
			{
				_clickCount = 0;
				_timer = 0;
			}
		}
	}
	#endregion

	public void Show(int index)
	{
		// The index is stored before the lookup, so a missing room still leaves this tile bound to
		// that index, with only an error logged.
		_roomIndex = index;
		ApartmentRoomData data = GameManager.Instance.game.Apartment.GetRoomData(index);

		if (data == null)
		{
			DebugManager.DebugError("Cannot find room data : " + index);
			return;
		}

		_clickCount = 0;
		_timer = 0;
	}
	public void ClickRoom()
	{
		_clickCount++;
		_timer = CLICK_DELTA_TIME;

		// The count is not reset on opening, so every further click within the window calls
		// OpenRoom again.
		if (_clickCount >= CLICK_TIMES_TO_OPEN)
			GameRenderManager.Instance.OpenRoom(_roomIndex);
	}
}
