/*
 * Renders one apartment notice. It chooses between the image layout and the two-lodger Marry
 * layout, then sets a sprite and a rich-text message according to the notice type, resolving
 * _param and _param2 through config lookups where the type needs them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINoticeItem : MonoBehaviour
{
	public RectTransform _rect;
	public Image _image;
	public Text _text;
	public GameObject _marry;
	public UIAgentInfo _lodger1;
	public UIAgentInfo _lodger2;
	public Sprite _spClean;
	public Sprite _spAds;

	public void Show(ApartmentNoticeData data)
	{
		// The image is shown for every type except Marry, and the _marry group only for Marry.
		Utility.SetActive(_image.gameObject, data._type != ApartmentNoticeData.NoticeType.Marry);
		Utility.SetActive(_marry, data._type == ApartmentNoticeData.NoticeType.Marry);
		switch (data._type)
		{
		case ApartmentNoticeData.NoticeType.Thief:
		case ApartmentNoticeData.NoticeType.ThiefGift:
		case ApartmentNoticeData.NoticeType.ThiefEquip:
		case ApartmentNoticeData.NoticeType.ThiefCat:
			// All thief variants use a sprite chosen by _param2 and name the thief by that
			// config's description. _param holds the stolen amount for Thief and the equipment or
			// gift ID for ThiefEquip and ThiefGift. ThiefCat uses only _param2.
			_image.sprite = ResourceManager.Load<Sprite>("Texture/Notice/1_" + data._param2);
			if (data._type == ApartmentNoticeData.NoticeType.Thief)
			{
				// Placeholder {1} takes the thief description and {0} the amount, so the argument
				// order does not follow the order in which they appear in the text.
				_text.text = string.Format("有{1:S}来光顾过了，公寓被偷走了 <color=red>{0:S}</color> 香蕉...", data._param.ToString(), SingletonMonoBehaviour<LuaManager>.Instance.GetCfgCommonThief(data._param2).desc);
			}
			else if (data._type == ApartmentNoticeData.NoticeType.ThiefEquip)
			{
				_text.text = string.Format("有{1:S}来光顾过了，公寓被偷走了一个<color=red>{0:S}</color>...", SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreEquip((int)data._param).name, SingletonMonoBehaviour<LuaManager>.Instance.GetCfgCommonThief(data._param2).desc);
			}
			else if (data._type == ApartmentNoticeData.NoticeType.ThiefGift)
			{
				_text.text = string.Format("有{1:S}来光顾过了，公寓被偷走了一个<color=red>{0:S}</color>...", SingletonMonoBehaviour<LuaManager>.Instance.GetCfgGift((int)data._param).name, SingletonMonoBehaviour<LuaManager>.Instance.GetCfgCommonThief(data._param2).desc);
			}
			else if (data._type == ApartmentNoticeData.NoticeType.ThiefCat)
			{
				_text.text = string.Format("有{0:S}来光顾过了，公寓被偷走了一只<color=red>BiuBiu</color>!!!!!!!这可真的是......", SingletonMonoBehaviour<LuaManager>.Instance.GetCfgCommonThief(data._param2).desc);
			}
			break;
		case ApartmentNoticeData.NoticeType.ThiefMiss:
			// ThiefMiss uses the same sprite rule as the thief variants but reads only _param2.
			_image.sprite = ResourceManager.Load<Sprite>("Texture/Notice/1_" + data._param2);
			_text.text = string.Format("有{0:S}来光顾过了，但是我们的BiuBiu成功地<color=red>赶跑了</color>他~", SingletonMonoBehaviour<LuaManager>.Instance.GetCfgCommonThief(data._param2).desc);
			break;
		case ApartmentNoticeData.NoticeType.ThiefCatch:
			_image.sprite = ResourceManager.Load<Sprite>("Texture/Notice/1_" + data._param2);
			// ThiefCatch also shows _param, here as a reward amount.
			_text.text = string.Format("有{1:S}来光顾过了，我们英勇的BiuBiu成功地<color=red>抓住了</color>他，扭送到派出所获得了<color=red>{0:S}</color>香蕉的奖励。", data._param.ToString(), SingletonMonoBehaviour<LuaManager>.Instance.GetCfgCommonThief(data._param2).desc);
			break;
		case ApartmentNoticeData.NoticeType.Clean:
			// Clean and Ads use sprites assigned in the inspector and fixed text, and they ignore
			// both params.
			_image.sprite = _spClean;
			_text.text = "下水道又堵塞了，住客们<color=red>很不高兴</color>。";
			break;
		case ApartmentNoticeData.NoticeType.Ads:
			_image.sprite = _spAds;
			_text.text = "太好啦，公寓登上脑阔疼日报头条啦！";
			break;
		case ApartmentNoticeData.NoticeType.Activity:
		case ApartmentNoticeData.NoticeType.ActivityFail:
		case ApartmentNoticeData.NoticeType.ActivityGreat:
			// Activity notices read _param as an activity ID for both the sprite path and the
			// activity name. The three types differ only in their message.
			_image.sprite = ResourceManager.Load<Sprite>(string.Format("Texture/Activity/{0:S}", data._param.ToString()));
			if (data._type == ApartmentNoticeData.NoticeType.Activity)
			{
				_text.text = string.Format("活动<color=red>{0:S}</color>顺利结束啦！", SingletonMonoBehaviour<LuaManager>.Instance.GetCfgActivity((int)data._param).name);
			}
			else if (data._type == ApartmentNoticeData.NoticeType.ActivityFail)
			{
				_text.text = string.Format("活动<color=red>{0:S}</color>进行的好像<color=red>不太顺利</color>...", SingletonMonoBehaviour<LuaManager>.Instance.GetCfgActivity((int)data._param).name);
			}
			else
			{
				_text.text = string.Format("活动<color=red>{0:S}</color>取得了<color=red>非常棒</color>的效果！", SingletonMonoBehaviour<LuaManager>.Instance.GetCfgActivity((int)data._param).name);
			}
			break;
		case ApartmentNoticeData.NoticeType.Marry:
			// _param packs two template IDs: the part above the last four decimal digits and those
			// digits. For example, 12345678 gives 1234 and 5678.
			_lodger1.Show(false, (int)(data._param / 10000f));
			_lodger2.Show(false, (int)data._param % 10000);
			// Both names are looked up through each agent view's ID after the Show calls above.
			_text.text = string.Format("{0:S}和{1:S}喜结良缘。记得要来参加婚礼哦~", SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerRecordGet(_lodger1.ID).Name, SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerRecordGet(_lodger2.ID).Name);
			break;
		case ApartmentNoticeData.NoticeType.CatLost:
			// CatLost uses a fixed sprite path and fixed text. A type with no case here leaves the
			// sprite and text as they were.
			_image.sprite = ResourceManager.Load<Sprite>("Texture/Notice/100");
			_text.text = string.Format("太糟糕了！有只BiuBiu在探险中<color=red>走丢</color>了！");
			break;
		}
	}
}
