/*
 * Shows the icon above an agent that matches its HintType, and AgentRender calls Show every frame.
 * None hides the whole object. Any other hint places the icon just over the owner's collider and
 * swaps the sprite. Only CheckOut shows the luggage object, set near the bottom of the owner's
 * sprite; the other cases hide it.
 */
using UnityEngine;

public class AgentRenderHint : MonoBehaviour
{
	public AgentRender _agent;							// 绑定的自己主人
	public SpriteRenderer _image;                       // 显示的图片
	public GameObject _luggage;                           // 行李的表现

	public Sprite _workReform;  // 改造中
	public Sprite _workActivity;    // 活动中
	public Sprite _checkIn;                             // 入住
	public Sprite _story;								// 撒花
	public Sprite _salary;								// 领工资
	public Sprite _checkout;                            // 退房
	public Sprite _purchase;							// 购买
	public Sprite _icecream;							// 冰淇淋
	public Sprite _hotdog;								// 热狗

	public void Show(AgentData.HintType hint) {
		if (hint == AgentData.HintType.None) {
			Hide();
			return;
		}

		// The height is the collider height plus 0.3. The local z of -20 separates the icon from
		// the agent's own depth, which AgentRender sets equal to y.
		transform.localPosition = new Vector3( 0, _agent._collider.size.y + 0.3f, -20f );
		gameObject.SetActive(true);
		// A value with no case keeps the previous sprite and luggage state.
		switch (hint) {
			case AgentData.HintType.WorkReform:
				_image.sprite = _workReform;
				Utility.SetActive(_luggage, false );
				break;
			case AgentData.HintType.WorkActivity:
				_image.sprite = _workActivity;
				Utility.SetActive(_luggage, false );
				break;
			case AgentData.HintType.CheckIn:
				_image.sprite = _checkIn;
				Utility.SetActive(_luggage, false );
				break;
			case AgentData.HintType.Story:
				_image.sprite = _story;
				Utility.SetActive(_luggage, false );
				break;
			case AgentData.HintType.Salary:
				_image.sprite = _salary;
				Utility.SetActive(_luggage, false );
				break;
			case AgentData.HintType.CheckOut:
				_image.sprite = _story;
				_luggage.transform.localPosition = new Vector3(0.62f, -_agent._texture.size.y + 0.2f, -0.2f );
				Utility.SetActive(_luggage, true);
				break;
			case AgentData.HintType.Purchase:
				_image.sprite = _purchase;
				Utility.SetActive(_luggage, false );
				break;
			case AgentData.HintType.IceCream:
				_image.sprite = _icecream;
				Utility.SetActive(_luggage, false );
				break;
			case AgentData.HintType.HotDog:
				_image.sprite = _hotdog;
				Utility.SetActive(_luggage, false );
				break;
		}
	}

	public void Hide() {
		Utility.SetActive(gameObject, false );
	}
}
