/*
 * Scrolling list of apartment rooms laid out in two zigzag columns, with a ladder to the roof
 * above the last slot. Awake builds the room items and fixes their positions and the content
 * height once. Open refreshes every item from apartment data and shows the ladder only when the
 * roof is unlocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UILivingRoom : UIBaseFullRect
{
    public List<UILivingRoomItem> _rooms;
    public RectTransform _ladder;
    public RectTransform _content;

    private void Awake()
    {
        // Clones the first item until ROOM_LIMIT items exist, so the list needs at least one item
        // set in the inspector.
        for (var i = 0; i < StaticData.ROOM_LIMIT; i++)
        {
            if (i >= _rooms.Count)
            {
                var clone = UnityEngine.Object.Instantiate(_rooms[0]);
                Utility.SetParent(clone.transform, _rooms[0].transform.parent);
                _rooms.Add(clone);
            }
            var rt = _rooms[i].GetComponent<RectTransform>();
            // Even slots sit left and odd slots right, rising 230 per slot: slot 0 is at
            // (230,270), slot 1 at (750,520), slot 2 at (230,730).
            var x = (i % 2 == 0 ? 230 : 750);
            var y = (i % 2 == 0 ? 270 : 290) + i * 230;
            rt.anchoredPosition = new Vector2(x, y);
            _rooms[i]._index = i;
        }
        // The ladder takes the next slot after the last room, in that slot's column. For example,
        // 4 rooms put it at (230,1190) and set the content height to 1290.
        if (_rooms.Count % 2 == 0)
        {
            _ladder.anchoredPosition = new Vector2(230, 270 + _rooms.Count * 230);
            _content.sizeDelta = new Vector2(_content.sizeDelta.x, 270 + _rooms.Count * 230 + 100);
        }
        else
        {
            _ladder.anchoredPosition = new Vector2(750, 290 + _rooms.Count * 230);
            _content.sizeDelta = new Vector2(_content.sizeDelta.x, 290 + _rooms.Count * 230 + 100);
        }
    }

    public override void ResetDynamicImage()
    {
        base.ResetDynamicImage();
    }

    public override void Open(params object[] param)
    {
        base.Open(param);

        ShowRooms();
    }

    public void ShowRooms()
    {
        foreach (var room in _rooms)
        {
            var data = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetRoomData(room._index);
            // The flag is true when the apartment has no data for this slot, or when the data's
            // index is beyond the item list.
            room.ShowRoom(null == data || data.Index >= _rooms.Count);
        }

        Utility.SetActive(_ladder.gameObject, SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.RoofUnlocked);
    }

    public void OnRoomClick(GameObject room)
    {

    }

    public void OnBackClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Back);

        // Switches the renderer back to the hall only if it is elsewhere.
        if (SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.CurrentAreaType != EnumArea.Hall)
        {
            SingletonMonoBehaviour<GameRenderManager>.Instance.ShowArea(EnumArea.Hall, true);
        }
        SingletonMonoBehaviour<UIManager>.Instance.Command(
            UIManager.UIOperate.Hide, UIManager.UIType.LivingRoom, UIManager.CanvasType.CanvasTop);
    }
    
    //爬梯到楼顶
    public void OnLadderClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Back);

        SingletonMonoBehaviour<UIManager>.Instance.Command(
            UIManager.UIOperate.Hide, UIManager.UIType.LivingRoom, UIManager.CanvasType.CanvasTop);

        SingletonMonoBehaviour<UIManager>.Instance.Command(
                    UIManager.UIOperate.Show, UIManager.UIType.AreaRoof, UIManager.CanvasType.CanvasTop);

        // The roof panel is shown either way; only the rendered area differs during wedding time.
        if (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.IsWeddingTime())
        {
            SingletonMonoBehaviour<GameRenderManager>.Instance.ShowArea(EnumArea.Wedding);
        }
        else
        {
            SingletonMonoBehaviour<GameRenderManager>.Instance.ShowArea(EnumArea.Roof);
        }
    }

    void RefreshScroll()
    {

    }
}
