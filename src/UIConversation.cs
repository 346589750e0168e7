/*
 * Runs a full-screen conversation panel for NodeCanvas dialogue trees. Open picks a tree from the
 * signed id in its first parameter: positive for a story event, negative for a lodger's emotion
 * event, or a gift or proposal scene when the apartment is in the coffee area. It then fills the
 * portrait row and restarts the controller. The tree calls back through static events: each
 * subtitle runs the ShowConversation coroutine, which types into a pooled bubble and continues the
 * tree, and each choice builds cloned buttons whose clicks pass through Finalize. While
 * _dialogPlaying is set, Update keeps the scroll view sized and pinned to its newest line, and
 * when the tree finishes the panel records story progress or shows a relation hint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DG.Tweening;
using NodeCanvas.DialogueTrees;
using NodeCanvas.Framework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The sign of _dialog chooses the scene kind in every handler. _giftID holds the chosen gift id in
/// gift scenes and the clicked option index in text choices, and proposal scenes read that index as
/// who proposes.
/// </summary>
public class UIConversation : UIBaseFullRect
{
    public GameObject _close;
    public GameObject _end;
    public List<UIAgentInfo> _agents;
    public RectTransform _dialogScroll;
    public RectTransform _dialogContent;
    public RectTransform _choice;

    public List<UIConversationWordsItem> _words;

    public DialogueTreeController _dialogueTreeController;

    /// <summary>
    /// When true, each subtitle waits after its final delay for a key press or a quick pass, with
    /// the _next marker shown inside the bubble.
    /// </summary>
    public bool _waitForInput;
    public RectTransform _next;

    public RectTransform optionsGroup;
    public RectTransform optionsImageGroup;
    public Button optionButton;
    public Button optionImageButton;

    /// <summary>
    /// Positive values are story event ids. Negative values are negated lodger ids, so -_dialog is
    /// passed to LodgerGet throughout for the lodger whose scene is playing.
    /// </summary>
    protected int _dialog;
    protected DialogueTree _dt;
    protected List<AgentData> _agentData;
    /// <summary>
    /// Set by the end button; the current subtitle and every later one in this dialogue then show
    /// in full without typing or waiting.
    /// </summary>
    protected bool _quickPass;
    /// <summary>
    /// Gates Update's layout work. It is cleared shortly after choices appear and when the tree
    /// finishes, and set again by each option click.
    /// </summary>
    protected bool _dialogPlaying;
    protected bool _propose;
    protected bool _atCoffee;
    protected UnityAction _callback;

    private int _giftID;
    private int dialogIndex;
    /// <summary>
    /// Maps each cloned option button to the value later passed to SelectOption. It is rebuilt on
    /// every choice request, and Finalize uses it to destroy the clones.
    /// </summary>
    private Dictionary<Button, int> cachedButtons;
    private Vector2 originalSubsPosition;

    /// <summary>
    /// The tree events are static, so subscribing here and unsubscribing in OnDisable keeps a
    /// hidden panel from handling subtitles.
    /// </summary>
    void OnEnable()
    {
        DialogueTree.OnDialogueStarted += OnDialogueStarted;
        DialogueTree.OnDialoguePaused += OnDialoguePaused;
        DialogueTree.OnDialogueFinished += OnDialogueFinished;
        DialogueTree.OnSubtitlesRequest += OnSubtitlesRequest;
        DialogueTree.OnMultipleChoiceRequest += OnMultipleChoiceRequest;
    }

    void OnDisable()
    {
        DialogueTree.OnDialogueStarted -= OnDialogueStarted;
        DialogueTree.OnDialoguePaused -= OnDialoguePaused;
        DialogueTree.OnDialogueFinished -= OnDialogueFinished;
        DialogueTree.OnSubtitlesRequest -= OnSubtitlesRequest;
        DialogueTree.OnMultipleChoiceRequest -= OnMultipleChoiceRequest;

        // Disabling the panel also restores background music through the render manager.
        SingletonMonoBehaviour<GameRenderManager>.Instance.ResetBGM();
    }

    /// <summary>
    /// While a dialogue plays, layout is recomputed every frame. The scroll view loses the height
    /// of whichever option group is visible, then content taller than the viewport is offset by the
    /// overflow so the newest lines stay in view.
    /// </summary>
    void Update()
    {
        if (_dialogPlaying)
        {
            if (optionsGroup.gameObject.activeSelf || optionsImageGroup.gameObject.activeSelf)
            {
                // The text group is checked first, so its height wins if both groups are active.
                _choice.sizeDelta = new Vector2(0.0f, optionsGroup.gameObject.activeSelf ? optionsGroup.sizeDelta.y : optionsImageGroup.sizeDelta.y);
                _dialogScroll.sizeDelta = new Vector2(0.0f, -_choice.rect.height);
            }
            else
            {
                _dialogScroll.sizeDelta = new Vector2(0.0f, 0.0f);
            }

            if (_dialogContent.sizeDelta.y > _dialogScroll.rect.height)
            {
                // For example, content 900 high in a 600-high viewport gets a y offset of 300.
                _dialogContent.anchoredPosition = new Vector2(0f, _dialogContent.sizeDelta.y - _dialogScroll.rect.height);
            }
        }
    }

    void OnDialogueStarted(DialogueTree dlg)
    {
        _dialogPlaying = true;
    }

    void OnDialoguePaused(DialogueTree dlg)
    {
    }

    /// <summary>
    /// Story events with a positive _dialog are marked finished. Coffee scenes instead report their
    /// outcome as a hint built from the relation the choices left behind. In both cases the close
    /// button appears and the end button hides.
    /// </summary>
    void OnDialogueFinished(DialogueTree dlg)
    {
        _dialogPlaying = false;

        if (_dialog > 0)
        {
            SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.FinishStoryEvent(_dialog);
        }
        else if (_atCoffee)
        {
            var agent = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(-_dialog);
            var target = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(-agent._lodgerStory);
            // The relation is read after the option click and after the sixth proposal line may
            // have changed it, so it reflects the scene's outcome.
            var relation = agent.GetRelation(-agent._lodgerStory);
            var hint = string.Empty;

            // In a proposal, a relation below FRIEND_RELATION means refusal. A nonzero _giftID
            // (option 1) swaps the name order so the hint names the lodger who proposed first.
            if (_propose)
            {
                if (relation < StaticData.FRIEND_RELATION)
                {
                    if (_giftID != 0)
                    {
                        hint = string.Format("<color=red>{0:S}</color>向<color=red>{1:S}</color>求婚失败，两人分手", target.Name, agent.Name);
                    }
                    else
                    {
                        hint = string.Format("<color=red>{1:S}</color>向<color=red>{0:S}</color>求婚失败，两人分手", target.Name, agent.Name);
                    }
                }
                else
                {
                    if (_giftID != 0)
                    {
                        hint = string.Format("<color=red>{0:S}</color>向<color=red>{1:S}</color>求婚成功，两人步入婚姻殿堂", target.Name, agent.Name);
                    }
                    else
                    {
                        hint = string.Format("<color=red>{1:S}</color>向<color=red>{0:S}</color>求婚成功，两人步入婚姻殿堂", target.Name, agent.Name);
                    }
                }
            }
            else
            {
                // Gift outcomes by relation: a relation of at least CLOSE_RELATION +
                // FRIEND_RELATION counts as liked, one below FRIEND_RELATION as disliked, and
                // anything between as neutral.
                if (relation - StaticData.CLOSE_RELATION - StaticData.FRIEND_RELATION >= 0)
                {
                    hint = string.Format("<color=red>{0:S}</color>很喜欢<color=red>{1:S}</color>送的礼物，两人更亲密了", target.Name, agent.Name);
                }
                else if (relation - StaticData.FRIEND_RELATION < 0)
                {
                    hint = string.Format("<color=red>{0:S}</color>很讨厌<color=red>{1:S}</color>送的礼物，两人关系冷淡了", target.Name, agent.Name);
                }
                else
                {
                    hint = string.Format("<color=red>{0:S}</color>对<color=red>{1:S}</color>送的礼物无感，两人关系依旧", target.Name, agent.Name);
                }
            }

            SingletonMonoBehaviour<UIManager>.Instance.ShowHint(hint);
        }

        ShowClose(true);
        Utility.SetActive(_end, false);
    }

    /// <summary>
    /// Each subtitle runs in its own coroutine, which calls info.Continue when the line is done.
    /// </summary>
    void OnSubtitlesRequest(SubtitlesRequestInfo info)
    {
        StartCoroutine(ShowConversation(info));
    }

    void OnMultipleChoiceRequest(MultipleChoiceRequestInfo info)
    {
        // Update keeps laying out for about 20 ms, so the newly shown option group's height
        // reaches the scroll view. It then stops until a click sets _dialogPlaying again.
        StartCoroutine(DelayCall(0.020f, () => { _dialogPlaying = false; }));

        if (info._isImage)
        {
            Utility.SetActive(optionsGroup.gameObject, false);
            Utility.SetActive(optionsImageGroup.gameObject, true);

            // The option group starts transparent and fades in over half a second.
            optionsImageGroup.GetComponent<CanvasGroup>().alpha = 0.0f;
            optionsImageGroup.GetComponent<CanvasGroup>().DOFade(1.0f, 0.5f);

            cachedButtons = new Dictionary<Button, int>();
            var index = 0;
            // Story events show each option as an image named by its text. The image is looked up
            // in the current scene-type folder, with the Day folder as fallback, and the button
            // maps to the option's own value.
            if (_dialog > 0)
            {
                foreach (var kv in info.options)
                {
                    var btn = Instantiate(optionImageButton);
                    btn.gameObject.SetActive(true);
                    btn.transform.SetParent(optionImageButton.transform.parent, false);
                    var image = btn.GetComponentInChildren<Image>();
                    image.sprite = ResourceManager.Load<Sprite>("Texture/Story/Image/" + SingletonMonoBehaviour<GameManager>.Instance.GetImageSceneType() + "/" + kv.Key.text);
                    if (null == image.sprite)
                    {
                        image.sprite = ResourceManager.Load<Sprite>("Texture/Story/Image/Day/" + kv.Key.text);
                    }
                    image.SetNativeSize();
                    cachedButtons.Add(btn, kv.Value);
                    btn.onClick.AddListener(() =>
                    {
                        _dialogPlaying = true;
                        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
                        Finalize(info, cachedButtons[btn]);
                    });

                    index++;
                }
            }
            else
            {
                // Gift scenes offer the target's random gifts. The target is the lodger at the
                // negated _lodgerStory of the lodger at -_dialog.
                var targer = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(-SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(-_dialog)._lodgerStory);
                var gifts = targer.LodgerConfig.GetRandomGift();
                // Removing a random element on each pass lays the gifts out in shuffled order.
                // Every gift button maps to option value 1, so the tree follows the same branch
                // and only the relation change differs.
                while (gifts.Count > 0)
                {
                    var gift = gifts[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, gifts.Count)];
                    gifts.Remove(gift);

                    var btn = Instantiate(optionImageButton);
                    btn.gameObject.SetActive(true);
                    btn.transform.SetParent(optionImageButton.transform.parent, false);
                    var image = btn.GetComponentInChildren<Image>();
                    image.sprite = ResourceManager.FindSprite("Texture/Gift/Gift", gift.ToString());
                    image.SetNativeSize();
                    cachedButtons.Add(btn, 1);
                    btn.onClick.AddListener(() =>
                    {
                        _dialogPlaying = true;
                        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);

                        // The gift id is kept for the hint in OnDialogueFinished and for the
                        // 'gift' background key in ShowConversation.
                        _giftID = gift;
                        var attitude = targer.LodgerConfig.GetGiftAttitude(gift);

                        var myAgent = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(-_dialog);
                        // A liked gift raises both directions by 1. A disliked gift passes the
                        // negated current relation as the change, and a neutral one passes the
                        // negated amount above FRIEND_RELATION. Both sides use myAgent's relation;
                        // for example, with relation 7 and FRIEND_RELATION 5, the neutral change
                        // is -2 for each lodger.
                        if (attitude > 0)
                        {
                            myAgent.ChangeRelation(targer.templateID, 1);
                            targer.ChangeRelation(myAgent.templateID, 1);
                        }
                        else if (attitude < 0)
                        {
                            var decrease = -myAgent.GetRelation(targer.templateID);

                            myAgent.ChangeRelation(targer.templateID, decrease);
                            targer.ChangeRelation(myAgent.templateID, decrease);
                        }
                        else
                        {
                            var decrease = -(myAgent.GetRelation(targer.templateID) - StaticData.FRIEND_RELATION);

                            myAgent.ChangeRelation(targer.templateID, decrease);
                            targer.ChangeRelation(myAgent.templateID, decrease);
                        }

                        Finalize(info, cachedButtons[btn]);
                    });

                    index++;
                }
            }
        }
        else
        {
            Utility.SetActive(optionsGroup.gameObject, true);
            Utility.SetActive(optionsImageGroup.gameObject, false);

            optionsGroup.GetComponent<CanvasGroup>().alpha = 0.0f;
            optionsGroup.GetComponent<CanvasGroup>().DOFade(1.0f, 0.5f);

            cachedButtons = new Dictionary<Button, int>();
            var index = 0;
            foreach (var kv in info.options)
            {
                var btn = Instantiate(optionButton);
                btn.gameObject.SetActive(true);
                btn.transform.SetParent(optionButton.transform.parent, false);

                // In a proposal, the first button lets the own lodger propose to the target and
                // the second the reverse, replacing the tree's option text.
                if (_propose)
                {
                    btn.GetComponentInChildren<Text>().text = string.Format(0 == index ? "让 {0:S} 向 {1:S} 求婚" : "让 {1:S} 向 {0:S} 求婚", SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(-_dialog).Name, SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(-SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(-_dialog)._lodgerStory).Name);
                }
                else
                {
                    btn.GetComponentInChildren<Text>().text = kv.Key.text;
                }

                // The index is stored in the object name so the click handler can parse it back
                // into _giftID. This also overwrites _giftID for ordinary text choices.
                btn.gameObject.name = index.ToString();
                cachedButtons.Add(btn, kv.Value);
                btn.onClick.AddListener(() =>
                {
                    _giftID = int.Parse(btn.gameObject.name);
                    _dialogPlaying = true;
                    SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
                    Finalize(info, cachedButtons[btn]);
                });

                index++;
            }
        }
    }

    /// <summary>
    /// The second argument is the option's mapped value, not a list position. The group is hidden
    /// and every cached clone destroyed before SelectOption, so the next request starts with no
    /// stale buttons.
    /// </summary>
    void Finalize(MultipleChoiceRequestInfo info, int index)
    {
        if (optionsGroup.gameObject.activeSelf)
        {
            optionsGroup.gameObject.SetActive(false);
        }
        else if (optionsImageGroup.gameObject.activeSelf)
        {
            optionsImageGroup.gameObject.SetActive(false);
        }

        foreach (var item in cachedButtons.Keys)
        {
            Object.Destroy(item.gameObject);
        }
        info.SelectOption(index);
    }

    /// <summary>
    /// Expects param[0] to be the signed dialogue id and param[1], if present, to be a UnityAction
    /// run after closing.
    /// </summary>
    public override void Open(params object[] param)
    {
        base.Open(param);
        _quickPass = false;
        _propose = false;

        _dialog = (int)param[0];
        // The coffee check happens once here, and later branches read _atCoffee rather than the
        // current area.
        _atCoffee = SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.CurrentAreaType == EnumArea.Coffee;
        Debug.Log("Show Conversation " + _dialog);
        if (_dialog < 0)
        {
            var ownAgent = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(-_dialog);
            var targetAgent = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(-ownAgent._lodgerStory);
            if (_atCoffee)
            {
                // At coffee, a marriage check selects the proposal tree and fixes the portraits as
                // the own lodger, then the target. Otherwise the gift tree is used and its
                // portrait list is built below.
                if (ownAgent.IsMarryChecking(targetAgent))
                {
                    _propose = true;
                    _dt = ResourceManager.Load<DialogueTree>("DialogTree/EmotionMarry");
                    _agentData = new List<AgentData>
                    {
                        new AgentData { id = ownAgent.templateID },
                        new AgentData { id = targetAgent.templateID }
                    };
                }
                else
                {
                    _dt = ResourceManager.Load<DialogueTree>("DialogTree/EmotionGift");
                }
            }
            else
            {
                // Outside coffee, a random emotion event for the two lodgers' sexes names the
                // tree, and a missing tree falls back to DialogTree/-4.
                var processEvent = SingletonMonoBehaviour<LuaManager>.Instance.GetRandomEmotionEvent(ownAgent.LodgerConfig.sex, targetAgent.LodgerConfig.sex);
                _dt = ResourceManager.Load<DialogueTree>("DialogTree/-" + processEvent.ID);

                if (null == _dt)
                {
                    _dt = ResourceManager.Load<DialogueTree>("DialogTree/-4");
                }
            }
        }
        else
        {
            _dt = ResourceManager.Load<DialogueTree>("DialogTree/" + _dialog);
        }

        dialogIndex = 0;
        _callback = param.Length > 1 ? (UnityAction)param[1] : null;

        // Proposal scenes have already set _agentData, and every other scene rebuilds it here.
        if (false == _propose)
        {
            _agentData = new List<AgentData>();
            if (_dialog > 0)
            {
                // Story portraits come from the tree's statement nodes. Each distinct pair of
                // actor and clerk flag is added once, in node order, and actor 0 is skipped unless
                // it is a clerk.
                foreach (var node in _dt.allNodes)
                {
                    var sn = node as StatementNode;
                    if (null == sn)
                    {
                        continue;
                    }

                    var id = sn.Statement.actor;
                    if (0 == id && false == sn.Statement.isClerk)
                    {
                        continue;
                    }

                    if (null == _agentData.Find(n => n.id == id && n.isClerk == sn.Statement.isClerk))
                    {
                        _agentData.Add(new AgentData { id = id, isClerk = sn.Statement.isClerk });
                    }
                }
            }
            else
            {
                // Emotion scenes show the own lodger, plus the target when outside coffee.
                var targetID = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(-_dialog)._lodgerStory;
                _agentData.Add(new AgentData { id = -_dialog, isClerk = false });
                if (false == _atCoffee)
                {
                    _agentData.Add(new AgentData { id = -targetID, isClerk = false });
                }
            }
        }
        // When there are more agents than slots, the portrait pool grows by cloning the first
        // entry. Id 0, a clerk with actor 0, is shown as 1, and with several agents every portrait
        // starts at half alpha.
        for (var i = 0; i < _agentData.Count; ++i)
        {
            if (i >= _agents.Count)
            {
                var agent = Instantiate(_agents[0]);
                Utility.SetParent(agent.transform, _agents[0].transform.parent);
                _agents.Add(agent);
            }
            _agents[i].Show(_agentData[i].isClerk, _agentData[i].id == 0 ? 1 : _agentData[i].id);
            _agents[i].gameObject.SetActive(true);
            _agents[i]._agent.color = new Color(1.0f, 1.0f, 1.0f, _agentData.Count == 1 ? 1.0f : 0.5f);
        }
        for (var i = _agentData.Count; i < _agents.Count; ++i)
        {
            Utility.SetActive(_agents[i].gameObject, false);
        }
        // Every bubble is hidden, so GetWordsItem reuses the pool from its start for this
        // dialogue.
        foreach (var words in _words)
        {
            Utility.SetActive(words.gameObject, false);
        }

        // Stopping first drops any tree still running before the new graph is assigned and
        // started.
        _dialogueTreeController.StopBehaviour();
        _dialogueTreeController.graph = _dt;
        _dialogueTreeController.StartDialogue();

        ShowClose(false);
        // The skip button appears only for story events already in the finished list.
        Utility.SetActive(_end, SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._finishedStoryEventList.Contains(_dialog));
    }

    /// <summary>
    /// Each call handles one subtitle. It picks a pooled bubble and side, dims the portraits of
    /// agents who are not speaking, resolves {type:id} tokens, types the text one character at a
    /// time, pauses, and then continues the tree.
    /// </summary>
    IEnumerator ShowConversation(SubtitlesRequestInfo info)
    {
        ++dialogIndex;

        var text = info.statement.text;
        var actor = info.statement.actor;
        if (text.EndsWith("\n"))
        {
            text = text.Substring(0, text.Length - 2);
        }
        var words = GetWordsItem();

        // Quick pass shows the line on its side at once and continues without typing or waiting.
        if (_quickPass)
        {
            if (1 == _agentData.Count)
            {
                words.ShowWords(UIConversationWordsItem.WordType.Left, info.statement.bg, text);
            }
            else
            {
                // The first agent's lines go left and everyone else's go right; a match needs both
                // the actor id and the clerk flag.
                words.ShowWords(_agentData[0].id == actor && _agentData[0].isClerk == info.statement.isClerk ? UIConversationWordsItem.WordType.Left : UIConversationWordsItem.WordType.Right, info.statement.bg, text);
            }
            words._wordsTxt.text = text;
            info.Continue();
            yield break;
        }

        if (_dialog > 0)
        {
            if (1 == _agentData.Count)
            {
                words.ShowWords(UIConversationWordsItem.WordType.Left, info.statement.bg, text);
            }
            else
            {
                words.ShowWords(_agentData[0].id == actor && _agentData[0].isClerk == info.statement.isClerk ? UIConversationWordsItem.WordType.Left : UIConversationWordsItem.WordType.Right, info.statement.bg, text);
                for (var i = 0; i < _agentData.Count; ++i)
                {
                    _agents[i]._agent.color = new Color(1.0f, 1.0f, 1.0f, _agentData[i].id == actor && _agentData[i].isClerk == info.statement.isClerk ? 1.0f : 0.5f);
                }
            }
        }
        else if (_atCoffee)
        {
            if (_propose)
            {
                // The first proposal line is replaced by a random proposal phrase and placed on
                // the proposer's side: option 0, where the own lodger proposes, uses the left
                // slot.
                if (1 == dialogIndex)
                {
                    text = SingletonMonoBehaviour<LuaManager>.Instance.GetRandomProposeWords();
                    if (0 == _giftID)
                    {
                        words.ShowWords(UIConversationWordsItem.WordType.Left, "", text);
                        _agents[0]._agent.color = Color.white;
                        _agents[1]._agent.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                    }
                    else
                    {
                        words.ShowWords(UIConversationWordsItem.WordType.Right, "", text);
                        _agents[1]._agent.color = Color.white;
                        _agents[0]._agent.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                    }
                }
                else if (6 == dialogIndex)
                {
                    var myAgent = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(-_dialog);
                    var target = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(-myAgent._lodgerStory);
                    if (Utility.RandomValid(SingletonMonoBehaviour<GameManager>.Instance.random, 0.0f, 1.0f, 0.8f))
                    {
                        text = SingletonMonoBehaviour<LuaManager>.Instance.GetRandomProposeAgree();

                        myAgent._record._married = target.templateID;
                        target._record._married = myAgent.templateID;

                        // The wedding id is the male's template id times 10000 plus the other's.
                        // For example, a male with id 12 and a female with id 34 give 120034.
                        var marry = 0;
                        if (myAgent.LodgerConfig.sex == EnumLodger_Sex.Male)
                        {
                            marry = myAgent.templateID * 10000 + target.templateID;
                        }
                        else
                        {
                            marry = target.templateID * 10000 + myAgent.templateID;
                        }
                        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.AddWeddingList(marry);
                        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.AddNotice(ApartmentNoticeData.NoticeType.Marry, marry);
                    }
                    else
                    {
                        text = SingletonMonoBehaviour<LuaManager>.Instance.GetRandomProposeRefuse();

                        myAgent.ChangeRelation(target.templateID, -myAgent.GetRelation(target.templateID));
                        target.ChangeRelation(myAgent.templateID, -target.GetRelation(myAgent.templateID));
                    }

                    // The answer comes from the lodger who did not propose, so option 1 puts it on
                    // the left.
                    if (1 == _giftID)
                    {
                        words.ShowWords(UIConversationWordsItem.WordType.Left, "", text);
                        _agents[0]._agent.color = Color.white;
                        _agents[1]._agent.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                    }
                    else
                    {
                        words.ShowWords(UIConversationWordsItem.WordType.Right, "", text);
                        _agents[1]._agent.color = Color.white;
                        _agents[0]._agent.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                    }
                }
                else
                {
                    // The remaining lines alternate by parity, with odd lines on the left. For
                    // example, dialogIndex 3 gives 3 % 2 = 1, so agent 0 (i != 1) is fully opaque
                    // and agent 1 is at half alpha.
                    words.ShowWords(dialogIndex % 2 == 1 ? UIConversationWordsItem.WordType.Left : UIConversationWordsItem.WordType.Right, info.statement.bg, text);
                    for (var i = 0; i < _agentData.Count; ++i)
                    {
                        _agents[i]._agent.color = new Color(1.0f, 1.0f, 1.0f, i != (dialogIndex % 2) ? 1.0f : 0.5f);
                    }
                }
            }
            else
            {
                // Gift scenes can name their picture through the statement's bg key: 'lodger'
                // becomes the target's idle animation path, and 'gift' becomes the texture of the
                // chosen gift.
                var key = info.statement.bg;
                if ("lodger" == key)
                {
                    key = "Animations/Agent/Lodger_" + (-SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(-_dialog)._lodgerStory) + "_Day,Idle-1";
                }
                else if ("gift" == key)
                {
                    key = "Texture/Gift/Gift," + _giftID;
                }
                words.ShowWords(UIConversationWordsItem.WordType.Left, key, text);
                for (var i = 0; i < _agentData.Count; ++i)
                {
                    _agents[i]._agent.color = Color.white;
                }
            }
        }
        else
        {
            // Emotion events outside coffee use the same odd-left, even-right alternation.
            words.ShowWords(dialogIndex % 2 == 1 ? UIConversationWordsItem.WordType.Left : UIConversationWordsItem.WordType.Right, info.statement.bg, text);
            for (var i = 0; i < _agentData.Count; ++i)
            {
                _agents[i]._agent.color = new Color(1.0f, 1.0f, 1.0f, i != (dialogIndex % 2) ? 1.0f : 0.5f);
            }
        }
        text = GetPatternText(text);

        #region 动态生成文本
        {
            // Clearing the text and waiting one frame lets the bubble lay out empty before typing
            // starts.
            words._wordsTxt.text = "";
            yield return null;

            var finishWords = false;
            // A key press during typing sets finishWords, which makes the next loop pass show the
            // whole line.
            StartCoroutine(CheckInpout(() => finishWords = true));

            var tempText = "";
            for (int i = 0; i < text.Length; i++)
            {
                if (finishWords || _quickPass)
                {
                    words._wordsTxt.text = text;
                    yield return null;

                    // Content height grows by 0.1 for each printed step and once more for the full
                    // line.
                    _dialogContent.sizeDelta = new Vector2(_dialogContent.sizeDelta.x, _dialogContent.sizeDelta.y + 0.1f);

                    break;
                }

                var c = text[i];

                tempText += c.ToString();

                // A backslash is added without a delay or a display update, so it appears together
                // with the next character.
                if (c == '\\')
                {
                    continue;
                }

                // Each character waits characterDelay seconds of frame time before the text is
                // updated.
                yield return StartCoroutine(DelayPrint(subtitleDelays.characterDelay));

                words._wordsTxt.text = tempText;

                _dialogContent.sizeDelta = new Vector2(_dialogContent.sizeDelta.x, _dialogContent.sizeDelta.y + 0.1f);
            }
        }
        #endregion

        // The pause uses finalDelay after the full line, before any input wait or continuation.
        yield return new WaitForSeconds(subtitleDelays.finalDelay);

        if (_waitForInput)
        {
            // The _next marker moves into the current bubble's background: the bottom-right corner
            // for left bubbles and the bottom-left corner for right bubbles.
            Utility.SetParent(_next, words._rectBg);
            if (words.wordType != UIConversationWordsItem.WordType.Right)
            {
                _next.anchorMax = _next.anchorMin = Vector2.right;
                _next.anchoredPosition = Vector2.zero;
            }
            else
            {
                _next.anchorMax = _next.anchorMin = Vector2.zero;
                _next.anchoredPosition = Vector2.zero;
            }

            _next.gameObject.SetActive(true);
            // Any key or a quick pass releases the wait.
            while (!Input.anyKeyDown && !_quickPass)
            {
                yield return null;
            }
            _next.gameObject.SetActive(false);
        }

        info.Continue();
    }

    /// <summary>
    /// Polls once per frame until any key goes down, then runs the action once.
    /// </summary>
    IEnumerator CheckInpout(Action Do)
    {
        while (!Input.anyKeyDown)
        {
            yield return null;
        }

        Do();
    }

    /// <summary>
    /// Waits the given seconds of scaled time, then runs the action once.
    /// </summary>
    IEnumerator DelayCall(float delay, Action Do)
    {
        yield return new WaitForSeconds(delay);
        Do();
    }

    /// <summary>
    /// Counts frame deltas rather than using WaitForSeconds. A time of 0 returns without yielding,
    /// and 0.05 at 60 frames per second takes about three frames.
    /// </summary>
    IEnumerator DelayPrint(float time)
    {
        var timer = 0.0f;
        while (timer < time)
        {
            timer += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Showing the close button shortens the scroll view by 160 units. If content overflows, it
    /// scrolls to the bottom after 20 ms so the new height is used; hiding the button restores full
    /// height.
    /// </summary>
    void ShowClose(bool show)
    {
        Utility.SetActive(_close, show);

        if (show)
        {
            _dialogScroll.sizeDelta = new Vector2(0f, -160f);

            if (_dialogContent.sizeDelta.y > _dialogScroll.rect.height)
            {
                StartCoroutine(DelayCall(0.020f, () => { _dialogContent.anchoredPosition = new Vector2(0f, _dialogContent.sizeDelta.y - _dialogScroll.rect.height); }));
            }
        }
        else
        {
            _dialogScroll.sizeDelta = Vector2.zero;
        }
    }

    /// <summary>
    /// An item counts as free while its object is inactive. When none is free, the first item is
    /// cloned under the same parent and added to the pool.
    /// </summary>
    protected UIConversationWordsItem GetWordsItem()
    {
        for (var i = 0; i < _words.Count; ++i)
        {
            if (!_words[i].gameObject.activeSelf)
            {
                return _words[i];
            }
        }

        var item = Instantiate(_words[0]);
        Utility.SetParent(item.transform, _words[0].transform.parent);
        _words.Add(item);

        return item;
    }

    /// <summary>
    /// Replaces {type:id} tokens with names and returns the new string. The non-greedy pattern
    /// matches one brace pair at a time, and an empty match value ends the loop.
    /// </summary>
    public static string GetPatternText(string text)
    {
        var r = new Regex(@"\{.*?\}", RegexOptions.IgnoreCase);
        var start = 0;
        while (true)
        {
            var m = r.Match(text, start);
            if (null == m || m.Value == "")
            {
                break;
            }
            // For example, {lodger:3} splits into type 'lodger' and id 3, and becomes that
            // lodger's name.
            var pattern = m.Value.Replace("{", "").Replace("}", "").Split(':');
            var replacer = "";
            var id = 0;
            // A missing or non-numeric id, an unknown type, or a missing clerk or lodger leaves
            // replacer empty, which deletes the token.
            if (pattern.Length > 1 && int.TryParse(pattern[1], out id))
            {
                if (pattern[0] == "clerk")
                {
                    var agent = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet(id);
                    if (null != agent)
                    {
                        replacer = agent.Name;
                    }
                }
                else if (pattern[0] == "lodger")
                {
                    var agent = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(id);
                    if (null != agent)
                    {
                        replacer = agent.Name;
                    }
                }
                else if (pattern[0] == "Item")
                {
                    var itemCfg = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgModuleItem(id);
                    if (null != itemCfg)
                    {
                        replacer = itemCfg.name;
                    }
                    else
                    {
                        // Unknown items keep the token text unchanged.
                        replacer = m.Value;
                    }
                }
                else if (pattern[0] == "Gift")
                {
                    var giftCfg = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgGift(id);
                    if (null != giftCfg)
                    {
                        replacer = giftCfg.name;
                    }
                    else
                    {
                        // Unknown gifts keep the token text unchanged.
                        replacer = m.Value;
                    }
                }
            }

            // An unchanged token is skipped by moving the search past it. Otherwise every copy is
            // replaced and the search resumes from the same start, since the text has changed.
            if (replacer == m.Value)
            {
                start = m.Index + m.Length;
                continue;
            }

            text = text.Replace(m.Value, replacer);
        }

        return text;
    }

    public SubtitleDelays subtitleDelays = new SubtitleDelays();//字幕延迟

    [Serializable]
    public class SubtitleDelays
    {
        /// <summary>
        /// Seconds of frame time before each typed character appears.
        /// </summary>
        public float characterDelay = 0.05f;
        public float sentenceDelay = 0.5f;
        public float commaDelay = 0.1f;
        /// <summary>
        /// Seconds to pause after a line is fully shown.
        /// </summary>
        public float finalDelay = 1.2f;
    }

    /// <summary>
    /// Identifies a portrait. Lookups in this class compare both fields, so a clerk and a lodger
    /// with the same id stay separate.
    /// </summary>
    public class AgentData
    {
        public bool isClerk;
        public int id;
    }

    /// <summary>
    /// Hides the panel through UIManager, then runs the callback passed to Open, if any.
    /// </summary>
    public void OnCloseClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Conversation);
        if (null != _callback)
        {
            _callback();
        }
    }

    /// <summary>
    /// The running subtitle shows in full, its input wait ends, and later subtitles continue at
    /// once. The flag stays set until the next Open.
    /// </summary>
    public void OnEndClick()
    {
        _quickPass = true;
        _end.SetActive(false);
    }
}
