/*
 * A floating label that names a gift, equipment or dress item above a target transform, then hides
 * itself after a set time. Show looks up the name in the Lua config for the item's type, places
 * the hint and starts a countdown. Update runs the countdown down each frame while the object is
 * active. If the config is missing, or the item is another type, the hint is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBagHint : MonoBehaviour
{
    public Text _text;
    public Transform _parent;
    /// <summary>
    /// Seconds the hint stays visible after each Show.
    /// </summary>
    public float _hideTime = 3f;
    public Vector2 _offset = new Vector2(0f, 100f);

    private float _timer;

    public void Show(BagItemData data, Transform target)
    {
        if (data._type == BagItemData.Type.Gift)
        {
            LuaManager.CfgGift cfg = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgGift(data._id);
            if (cfg != null)
            {
                // Parenting to the target first applies _offset in the target's local space.
                // SetParent then keeps the world position by default when moving back under
                // _parent, so the hint stays above the target.
                transform.SetParent(target);
                GetComponent<RectTransform>().anchoredPosition = _offset;
                transform.SetParent(_parent);
                transform.SetAsLastSibling();
                _text.text = cfg.name;
                _timer = _hideTime;
                gameObject.SetActive(true);
            }
        }
        else if (data._type == BagItemData.Type.Equip)
        {
            LuaManager.CfgExploreEquip cfg = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreEquip(data._id);
            if (cfg != null)
            {
                transform.SetParent(target);
                GetComponent<RectTransform>().anchoredPosition = _offset;
                transform.SetParent(_parent);
                transform.SetAsLastSibling();
                _text.text = cfg.name;
                _timer = _hideTime;
                gameObject.SetActive(true);
            }
        }
        if (data._type == BagItemData.Type.Dress)
        {
            LuaManager.CfgExploreDress cfg = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreDress(data._id);
            if (cfg != null)
            {
                transform.SetParent(target);
                GetComponent<RectTransform>().anchoredPosition = _offset;
                transform.SetParent(_parent);
                transform.SetAsLastSibling();
                _text.text = cfg.name;
                _timer = _hideTime;
                gameObject.SetActive(true);
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        // Update runs only while the object is active, so the timer pauses once hidden and the
        // next Show resets it.
        _timer -= Time.deltaTime;
        if (_timer <= 0f)
        {
            Hide();
        }
    }
}
