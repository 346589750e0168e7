/*
 * Three display components fill Unity UI widgets for a card, a dress item or an equipment item
 * from an integer id. Each Show call fills only the widgets that are assigned, skipping any left
 * null. Sprites come from resource paths built from the id, names and effect descriptions come
 * from LuaManager config lookups, and counts come from the game bag. Nothing is cached, so calling
 * Show again with another id refreshes every assigned widget.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICardInfo : MonoBehaviour
{
    public Image _scene;
    

    public void Show(int cardID)
    {
        if (null != _scene)
        {
            // The sprite path is the folder plus the id as text, e.g. card 12 loads
            // Texture/Explore/Card/12.
            _scene.sprite = ResourceManager.Load<Sprite>("Texture/Explore/Card/" + cardID);
        }
    }
}

public class UIDressInfo : MonoBehaviour
{
    public Image _image;
    public Text _name;
    public Text _amount;
    public Text _desc;

    public void Show(int id)
    {
        if (null != _image)
        {
            // Dress images are always resized to the sprite's native size once loaded.
            _image.sprite = ResourceManager.FindSprite("Texture/Explore/Dress", id.ToString());
            _image.SetNativeSize();
        }
        if (null != _name)
        {
            LuaManager.CfgExploreDress item = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreDress(id);
            // The name is set only when the config lookup returns an entry; otherwise the previous
            // text stays.
            if (item != null)
            {
                _name.text = item.name;
            }
        }
        if (null != _amount)
        {
            // Shows the bag count with an x prefix, e.g. 3 dresses of this id display as x3.
            _amount.text = "x" + SingletonMonoBehaviour<GameManager>.Instance.game._bag.GetBagItemAmount(BagItemData.Type.Dress, id);
        }
        if (null != _desc)
        {
            _desc.text = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreDress(id).effectDesc;
        }
    }
}

public class UIEquipInfo : MonoBehaviour
{
    public Image _image;
    public Text _name;
    public Text _desc;
    public Text _amount;
    /// <summary>
    /// When true, the image takes the sprite's native size after loading; when false, it keeps its
    /// layout size.
    /// </summary>
    public bool _nativeSize;


    public void Show(int id)
    {
        if (null != _image)
        {
            _image.sprite = ResourceManager.FindSprite("Texture/Explore/Equip", id.ToString());
            if (_nativeSize)
            {
                _image.SetNativeSize();
            }
        }

        if (null != _name)
        {
            LuaManager.CfgExploreEquip item = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreEquip(id);
            if (item != null)
            {
                _name.text = item.name;
            }
        }
        if (null != _desc)
        {
            _desc.text = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreEquip(id).effectDesc;
        }
        if (null != _amount)
        {
            _amount.text = "x" + SingletonMonoBehaviour<GameManager>.Instance.game._bag.GetBagItemAmount(BagItemData.Type.Equip, id);
        }
    }
}
