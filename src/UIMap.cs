/*
 * Map panel that marks the current area and shows a to-do marker until the roof is unlocked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class UIMap : UIBaseFullRect {
    public RectTransform _rooms;
    public RectTransform _location;
    public GameObject _toDo;

    public override void Open(params object[] param)
    {
        base.Open(param);

        // The marker is reparented under the child of _rooms whose name matches the current area
        // type's enum name, then centred there with a zero anchored position.
        _location.SetParent(_rooms.Find(SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.CurrentAreaType.ToString()));
        _location.anchoredPosition = Vector2.zero;

        bool open = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.RoofUnlocked;
        Utility.SetActive(_toDo, !open);
    }

    public void OnCloseClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click, false);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Map, UIManager.CanvasType.CanvasTop);
    }
}
