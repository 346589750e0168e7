/*
 * Animates and voices the parking helper. Update swaps between two idle frames every 0.8 seconds.
 * When the day changes, OnEnable picks eight help-word IDs with a generator seeded from the day,
 * so the same day yields the same picks. A click, at most once per second, hides the current
 * bubble, moves to the next word and shows it above the helper for 5 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 公寓-停车场-员工助手
/// </summary>
public class ApartmentAreaParkingHelper : MonoBehaviour, GameRender
{
    protected Vector3 _offset = new Vector3(0, 3.6f, 0f);

    public SpriteRenderer _image;

    protected UIAgentBubble _bubble;

    protected List<int> _currentWords;

    protected int _dayCurrent;

    protected int _animIndex;

    protected int _wordsIndex;

    protected float _timer;

    protected float _changeTimer;

    private void Update()
    {
        this._timer += Time.deltaTime;
        if(this._timer >= 0.8f)
        {
            this._timer = 0f;
            this._animIndex++;
            // _animIndex % 2 + 1 alternates the frame name between Idle-1 and Idle-2.
            this._image.sprite = ResourceManager.FindSprite("Animations/Agent/NPC_5_Day", "Idle-" + ((_animIndex % 2) + 1));
        }
        if (this._changeTimer > 0f)
            this._changeTimer -= Time.deltaTime;
    }
    private void OnEnable()
    {
        if (GameManager.Instance.game == null)
            return;
        this._image.sprite = ResourceManager.FindSprite("Animations/Agent/NPC_5_Day", "Idle-" + ((_animIndex % 2) + 1));
        // Storing Day + 1 means day 0 still differs from the field's initial 0 and triggers the
        // first selection.
        if (this._dayCurrent != GameManager.Instance.game._time.Day + 1)
        {
            this._dayCurrent = GameManager.Instance.game._time.Day + 1;
            this._currentWords = new List<int>();
            var words = new List<int>();
            foreach(var s in LuaManager.Instance._cfgHelpWords)
            {
                words.Add(s.ID);
            }
            var rd = new System.Random(this._dayCurrent);
            // Each pick is removed from the pool, so the eight IDs are distinct; this needs at
            // least eight configured help words.
            for (int i = 0; i < 8; i++)
            {
                var r = Utility.Random(rd, 0, words.Count);
                this._currentWords.Add(words[r]);
                words.RemoveAt(r);
            }
        }
    }
    private void OnDisable()
    {
        if (null != this._bubble && this._bubble.gameObject.activeSelf)
        {
            this._bubble.gameObject.SetActive(false);
            this._bubble = null;
        }
    }
    void GameRender.OnClick()
    {
        if (this._changeTimer > 0f)
            return;

        if (null != this._bubble && this._bubble.gameObject.activeSelf)
        {
            this._bubble.gameObject.SetActive(false);
            this._bubble = null;
        }

        this._changeTimer = 1f;
        this._wordsIndex++;
        // The index is raised before use, so the first click shows the second entry; after the
        // last entry it wraps to 0.
        if (this._wordsIndex >= this._currentWords.Count)
            this._wordsIndex = 0;

        this._bubble = GameRenderManager.Instance._bubblePool.ShowBubble(this.transform.position + this._offset, LuaManager.Instance.GetCfgHelpWords(this._currentWords[this._wordsIndex]).words, 5f);
        
    }
}
