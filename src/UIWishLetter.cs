/*
 * Fills a full-screen letter view from the letter-event config whose id is the first Open
 * argument. It sets a lodger picture, an avatar and two texts, and each opening starts on the
 * first page. Closing hides the view on the top canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWishLetter : UIBaseFullRect
{
    public Image _image;
    public Image _head;
    public Text _text1;
    public Text _text2;
    public GameObject _page1;
    public GameObject _page2;

    public override void Open(params object[] param)
    {
        base.Open(param);
		LuaManager.CfgLetterEvent cle = LuaManager.Instance.GetCfgLetterEvent((int)param[0]);
		Sprite s = ResourceManager.Load<Sprite>("Texture/Wish/" + cle.lodger);
		// If the lodger has no picture under Texture/Wish, the image object is hidden so an
		// earlier letter's sprite is not left on screen.
		if(s != null)
		{
			_image.sprite = s;
			Utility.SetActive(_image.gameObject,true);
		}else{
			Utility.SetActive(_image.gameObject,false);
		}
		
		_head.sprite = ResourceManager.FindSprite("Texture/UI/UI2_Day","Explore-avatar-"+cle.lodger);
		_text1.text = cle.content1;
		_text2.text = cle.content2;
		Utility.SetActive(_page1,true);
		Utility.SetActive(_page2,false);
    }

    public void OnCloseClick()
    {
        UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.WishLetter, UIManager.CanvasType.CanvasTop);
    }
}
