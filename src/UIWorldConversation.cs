/*
 * Runs a world-event conversation panel. Open loads a dialogue tree by id, builds one speaker
 * entry for the event NPC plus one for the clerk if a clerk speaks, and starts the NodeCanvas
 * controller. From then on the static DialogueTree events, subscribed while the panel is enabled,
 * drive the panel. Each subtitle request takes a pooled UIConversationWordsItem bubble, sizes it,
 * types the text out with placeholders filled in by GetPatternText, and then calls Continue on the
 * request. Choice requests clone option buttons that pass the chosen value to SelectOption. While
 * _dialogPlaying is set, Update shortens the scroll view by the option panel and pins it to the
 * newest line. When the tree finishes, the world event and NPC state are closed out and a close
 * button appears.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;
using NodeCanvas.DialogueTrees;
using DG.Tweening;
using System.Text.RegularExpressions;

/// <summary>
/// Speech bubble in the conversation list. ShowWords picks one of three layouts and sizes it, and
/// leaves its text empty for the caller to type in.
/// </summary>
public class UIConversationWordsItem : MonoBehaviour {

    public enum WordType {
        Center = 0,
        Left = 1,
        Right = 2
    }

    public RectTransform _item;
    public RectTransform _center;
    public RectTransform _left;
    public RectTransform _right;

    [HideInInspector]
    public Text _wordsTxt;
    [HideInInspector]
    public RectTransform _rectBg;

    private RectTransform _rect;
    private RectTransform _textRect;

    /// <summary>
    /// Used both as the padding added around the content and as the height of one text line in
    /// GetTextHeight.
    /// </summary>
    private float _rectHeight = 48.3f;

    public WordType wordType { get; private set; }

    /// <summary>
    /// Only the rect matching type is activated, and its Words and Bg children are cached, so
    /// _wordsTxt and _rectBg are valid only after this call. An image string with a comma is read
    /// as an atlas path and a sprite name. A path starting with Animations/Agent/Clerk instead
    /// takes the part after its first underscore as the sprite name in the Clerks_Day atlas, so
    /// Animations/Agent/Clerk_3,x gives sprite 3. Without a comma, the string is loaded as a sprite
    /// resource.
    /// </summary>
    public void ShowWords(WordType type, string image, string content) {
        wordType = type;
        Utility.SetActive(_center.gameObject, type == WordType.Center);
        Utility.SetActive(_left.gameObject, type == WordType.Left);
        Utility.SetActive(_right.gameObject, type == WordType.Right);

        switch (type) {
            case WordType.Center:
                _rect = _center;
                _wordsTxt = _center.Find("Words").GetComponent<Text>();
                _textRect = _center.Find("Words").GetComponent<RectTransform>();
                break;
            case WordType.Left:
                _rect = _left;
                _wordsTxt = _left.Find("Words").GetComponent<Text>();
                _textRect = _left.Find("Words").GetComponent<RectTransform>();
                break;
            case WordType.Right:
                _rect = _right;
                _wordsTxt = _right.Find("Words").GetComponent<Text>();
                _textRect = _right.Find("Words").GetComponent<RectTransform>();
                break;
            default:
                break;
        }

        _rectBg = _rect.Find("Bg").GetComponent<RectTransform>();

        if(!string.IsNullOrEmpty(image)) {
            RectTransform image_rt = _textRect.GetChild(0).GetComponent<RectTransform>();
            image_rt.gameObject.SetActive(true);
            var image_comp = _textRect.GetComponentInChildren<Image>();

            Sprite sprite = null;
            if(image.Contains(",")) {
                string[] image_data = image.Split(',');
                if(image_data[0].StartsWith("Animations/Agent/Clerk")) {
                    var split = image_data[0].Split(new char[] { '_' });
                    sprite = ResourceManager.FindSprite("Animations/Agent/Clerks_Day", split[1]);
                } else {
                    sprite = ResourceManager.FindSprite(image_data[0], image_data[1]);
                }
            } else {
                sprite = ResourceManager.Load<Sprite>(image);
            }
            // If no sprite is found, the image is cleared but the bubble keeps whatever size its
            // rect already had.
            if(null != sprite) {
                // The image is shown at the sprite's pixel size, and the bubble adds 48.3 of
                // padding on each axis.
                image_rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
                _rect.sizeDelta = new Vector2(image_rt.sizeDelta.x + _rectHeight, image_rt.sizeDelta.y + _rectHeight);
            }
            image_comp.sprite = sprite;
            _textRect.GetComponent<VerticalLayoutGroup>().enabled = true;
        } else {
            _textRect.GetChild(0).gameObject.SetActive(false);
            _textRect.GetComponent<VerticalLayoutGroup>().enabled = false;

            // The full content is set only to read preferredWidth for the bubble width. It is then
            // cleared so the caller can type it in character by character.
            _wordsTxt.text = content;
            // For example, content with two lines gives a GetTextHeight of 108.6, and adding 40
            // makes the bubble 148.6 tall.
            _rect.sizeDelta = new Vector2(_wordsTxt.preferredWidth + _rectHeight, GetTextHeight(content) + 40);
            _wordsTxt.text = "";
        }

        // The row keeps its own width and takes the bubble's height.
        _item.sizeDelta = new Vector2(_item.sizeDelta.x, _rect.sizeDelta.y);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Counts lines by splitting on \n. Each line is 48.3 tall with 12 between lines, so three
    /// lines give 3*48.3 + 2*12 = 168.9, and one line gives 48.3.
    /// </summary>
    private float GetTextHeight(string text) {
        int count = text.Split(new string[] { "\n" }, StringSplitOptions.None).Length;
        return count * _rectHeight + (count > 1 ? 12 * (count - 1) : 0);
    }
}

public class UIWorldConversation : UIBaseFullRect {

    /// <summary>
    /// Typing timings in seconds. ShowConversation waits characterDelay before each shown character
    /// and finalDelay after the whole line.
    /// </summary>
    [Serializable]
    public class SubtitleDelays {
        public float characterDelay = 0.05f;      //Every character
        public float sentenceDelay = 0.5f;        //After sentence (. | !)
        public float commaDelay = 0.1f;            //After comma (,)
        public float finalDelay = 1.2f;            //After the subtitle is fully processed
    }

    /// <summary>
    /// One speaker in the portrait row. id is the NPC id or the statement actor, and isClerk
    /// selects the clerk portrait.
    /// </summary>
    public class AgentData {
        public bool isClerk;
        public int id;
    }

    public SubtitleDelays subtitleDelays = new SubtitleDelays();

    public GameObject _close;
    /// <summary>
    /// Pool of portraits. Entries beyond the speaker count are cloned from the first one and are
    /// hidden when unused.
    /// </summary>
    public List<UIAgentInfo> _agents;
    public RectTransform _dialogScroll;
    public RectTransform _dialogContent;
    public RectTransform _choice;
    /// <summary>
    /// Pool of bubbles reused through GetWordsItem; Open hides all of them.
    /// </summary>
    public List<UIConversationWordsItem> _words;

    public DialogueTreeController _dialogueTreeController;
    /// <summary>
    /// When set, each subtitle shows the _next marker and waits for a key press before the tree
    /// continues.
    /// </summary>
    public bool _waitForInput;
    public RectTransform _next;

    public RectTransform optionsGroup;
    public RectTransform optionsImageGroup;
    public Button optionButton;
    public Button optionImageButton;

    /// <summary>
    /// Maps each cloned option button to the option value passed to SelectOption. It is rebuilt for
    /// every choice request.
    /// </summary>
    private Dictionary<Button, int> cachedButtons;
    private Vector2 originalSubsPosition;

    protected int _dialog;
    protected int _npc;
    protected DialogueTree _dt;
    protected List<AgentData> _agentData;
    /// <summary>
    /// True while lines are being shown; Update only resizes and scrolls the dialogue view while it
    /// is set.
    /// </summary>
    protected bool _dialogPlaying;

    private void OnEnable() {
        DialogueTree.OnDialogueStarted += OnDialogueStarted;
        DialogueTree.OnDialoguePaused += OnDialoguePaused;
        DialogueTree.OnDialogueFinished += OnDialogueFinished;
        DialogueTree.OnSubtitlesRequest += OnSubtitlesRequest;
        DialogueTree.OnMultipleChoiceRequest += OnMultipleChoiceRequest;
    }

    /// <summary>
    /// The handlers are removed so a disabled panel no longer reacts to the static DialogueTree
    /// events, and the background music is reset.
    /// </summary>
    private void OnDisable() {
        DialogueTree.OnDialogueStarted -= OnDialogueStarted;
        DialogueTree.OnDialoguePaused -= OnDialoguePaused;
        DialogueTree.OnDialogueFinished -= OnDialogueFinished;
        DialogueTree.OnSubtitlesRequest -= OnSubtitlesRequest;
        DialogueTree.OnMultipleChoiceRequest -= OnMultipleChoiceRequest;

        SingletonMonoBehaviour<GameRenderManager>.Instance.ResetBGM();
    }

    /// <summary>
    /// While options are visible, _choice takes the active group's height and the scroll view's
    /// sizeDelta.y is set to its negative, shrinking the view by that height. Otherwise the view
    /// matches its anchors. When the content is taller than the view, the content is moved up by
    /// the difference, so content of 900 in a 700 view gets y 200 and keeps the newest line in
    /// sight.
    /// </summary>
    private void Update() {
        if(_dialogPlaying) {
            if(optionsGroup.gameObject.activeSelf || optionsImageGroup.gameObject.activeSelf) {
                _choice.sizeDelta = new Vector2(0.0f, optionsGroup.gameObject.activeSelf ? optionsGroup.sizeDelta.y : optionsImageGroup.sizeDelta.y);
                _dialogScroll.sizeDelta = new Vector2(0.0f, - _choice.rect.height);
            } else {
                _dialogScroll.sizeDelta = new Vector2(0.0f, 0.0f);
            }

            if(_dialogContent.sizeDelta.y > _dialogScroll.rect.height) {
                _dialogContent.anchoredPosition = new Vector2(0.0f, _dialogContent.sizeDelta.y - _dialogScroll.rect.height);
            }
        }
    }

    private void OnDialogueStarted(DialogueTree dlg) {
        _dialogPlaying = true;
    }

    private void OnDialoguePaused(DialogueTree dlg) {

    }

    /// <summary>
    /// The event id and NPC come from Open, so Open must have run for the current tree. Showing the
    /// close button then lets the player leave.
    /// </summary>
    private void OnDialogueFinished(DialogueTree dlg) {
        _dialogPlaying = false;
        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.FinishWorldEvent(_dialog);
        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.NPCGet(_npc).ForceFinishState();
        ShowClose(true);
    }

    /// <summary>
    /// Each subtitle runs in its own coroutine, which calls Continue on the request when it ends.
    /// </summary>
    private void OnSubtitlesRequest(SubtitlesRequestInfo info) {
        StartCoroutine(ShowConversation(info));
    }

    /// <summary>
    /// Playing is cleared 0.02 s later. This gives Update a short window to fit the scroll view
    /// around the now-visible options before that layout is frozen until a button is clicked.
    /// </summary>
    private void OnMultipleChoiceRequest(MultipleChoiceRequestInfo info) {
        StartCoroutine(DelayCall(0.02f, () => { _dialogPlaying = false; }));

        if(info._isImage) {
            Utility.SetActive(optionsGroup.gameObject, false);
            Utility.SetActive(optionsImageGroup.gameObject, true);
            optionsImageGroup.GetComponent<CanvasGroup>().alpha = 0.0f;
            optionsImageGroup.GetComponent<CanvasGroup>().DOFade(1.0f, 0.5f);
            cachedButtons = new Dictionary<Button, int>();
            int index = 0;
            // Each option becomes a clone of the template button under the same parent. Its sprite
            // is named by the option text and looked up in the current scene type's folder,
            // falling back to the Day folder.
            foreach(var option in info.options) {
                Button btn = Instantiate(optionImageButton);
                btn.gameObject.SetActive(true);
                btn.transform.SetParent(optionImageButton.transform.parent, false);
                Image image = btn.GetComponentInChildren<Image>();
                image.sprite = ResourceManager.Load<Sprite>("Texture/Story/Image/" + SingletonMonoBehaviour<GameManager>.Instance.GetImageSceneType() + "/" + option.Key.text);
                if(null == image.sprite) {
                    image.sprite = ResourceManager.Load<Sprite>("Texture/Story/Image/Day/" + option.Key.text);
                }
                image.SetNativeSize();
                cachedButtons.Add(btn, option.Value);
                // A click restores _dialogPlaying, plays a click sound and hands the option's
                // stored value to Finalize. btn is declared inside the loop, so each listener uses
                // its own button.
                btn.onClick.AddListener(() => {
                    _dialogPlaying = true;
                    SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click, false, 0f, 1f);
                    Finalize(info, cachedButtons[btn]);
                });
                ++index;
            }
        } else {
            Utility.SetActive(optionsGroup.gameObject, true);
            Utility.SetActive(optionsImageGroup.gameObject, false);
            optionsGroup.GetComponent<CanvasGroup>().alpha = 0.0f;
            optionsGroup.GetComponent<CanvasGroup>().DOFade(1.0f, 0.5f);
            cachedButtons = new Dictionary<Button, int>();
            int index = 0;
            // Text options follow the same cloning, with the option text as the button label.
            foreach(var option in info.options) {
                Button btn = Instantiate(optionButton);
                btn.gameObject.SetActive(true);
                btn.transform.SetParent(optionButton.transform.parent, false);
                btn.GetComponentInChildren<Text>().text = option.Key.text;
                cachedButtons.Add(btn, option.Value);
                btn.onClick.AddListener(() => {
                    _dialogPlaying = true;
                    SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click, false, 0f, 1f);
                    Finalize(info, cachedButtons[btn]);
                });
                ++index;
            }
        }
    }

    /// <summary>
    /// Hides whichever option group is shown and destroys the clones listed in cachedButtons,
    /// leaving the templates in place, then passes the chosen value to SelectOption.
    /// </summary>
    private void Finalize(MultipleChoiceRequestInfo info, int index) {
        if(optionsGroup.gameObject.activeSelf) {
            optionsGroup.gameObject.SetActive(false);
        } else if(optionsImageGroup.gameObject.activeSelf) {
            optionsImageGroup.gameObject.SetActive(false);
        }
        foreach(var button in cachedButtons.Keys) {
            Destroy(button.gameObject);
        }
        info.SelectOption(index);
    }

    /// <summary>
    /// param[0] must be the world-event id as an int. It names both the dialogue tree resource and
    /// the config entry that holds the NPC.
    /// </summary>
    public override void Open(params object[] param) {
        base.Open(param);

        _dialog = (int)param[0];
        _dt = ResourceManager.Load<DialogueTree>("DialogTree/" + _dialog);

        _npc = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgWorldEvent(_dialog).npc;

        // The NPC is always entry 0. Statements by actor 0 that aren't clerk lines are skipped,
        // and the rest are matched by isClerk. Since the NPC entry has isClerk false, only the
        // first clerk line adds an entry, so the list holds one or two speakers.
        _agentData = new List<AgentData>();
        _agentData.Add(new AgentData { id = _npc });
        foreach(var node in _dt.allNodes) {
            var node_st = node as StatementNode;
            if(node_st != null) {
                int actor = node_st.Statement.actor;

                if(actor == 0 && false == node_st.Statement.isClerk) {
                    continue;
                }

                AgentData ad = _agentData.Find(n => { return n.isClerk == node_st.Statement.isClerk; });
                if(ad == null) {
                    _agentData.Add(new AgentData() { id = actor, isClerk = true });
                }
            }
        }

        // Portraits are cloned from the first one as needed. The clerk shows the current solicit
        // worker, using 1 when that value is 0. The NPC uses its Idle-1 day sprite, with id 0
        // meaning the event NPC. With two speakers, both start at half alpha.
        for(int i = 0; i < _agentData.Count; ++i) {
            if(i >= _agents.Count) {
                var trans = Instantiate(_agents[0]);
                Utility.SetParent(trans.transform, _agents[0].transform.parent);
                _agents.Add(trans);
            }
            if(_agentData[i].isClerk) {
                int worker = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetCurrentWorker(ApartmentData.WorkType.Solicit);
                _agents[i].Show(true, (worker == 0 ? 1 : worker));
            } else
                _agents[i]._agent.sprite = ResourceManager.FindSprite("Animations/Agent/NPC_" + (_agentData[i].id == 0 ? _npc : _agentData[i].id) + "_Day", "Idle-1");
            _agents[i].gameObject.SetActive(true);
            _agents[i]._agent.color = new Color(1.0f, 1.0f, 1.0f, _agentData.Count == 1 ? 1.0f : 0.5f);
        }

        for(int i = _agentData.Count; i < _agents.Count; ++i) {
            Utility.SetActive(_agents[i].gameObject, false);
        }

        foreach(var words in _words) {
            Utility.SetActive(words.gameObject, false);
        }

        // The controller is stopped before the graph is swapped, then restarted on the new tree.
        _dialogueTreeController.StopBehaviour();
        _dialogueTreeController.graph = _dt;
        _dialogueTreeController.StartDialogue();

        ShowClose(false);

        (SingletonMonoBehaviour<UIManager>.Instance.GetUI(UIManager.UIType.Apartment) as UIApartment).ResetMenu();

    }

    /// <summary>
    /// Shows one statement. It picks a bubble and sizes it from the text before placeholder
    /// replacement, types the replaced text, waits, and calls Continue.
    /// </summary>
    IEnumerator ShowConversation(SubtitlesRequestInfo info) {
        string text = info.statement.text;
        int actor = info.statement.actor;

        // If the text ends with a line break, its last two characters are cut.
        if(text.EndsWith("\n")) {
            text = text.Substring(0, text.Length - 2);
        }

        var words = GetWordsItem();

        // With a single speaker, every line sits on the left. Otherwise clerk lines go right and
        // NPC lines go left, and the speaking side's portrait becomes opaque while the other is
        // dimmed to 0.5.
        if(_agentData.Count == 1) {
            words.ShowWords(UIConversationWordsItem.WordType.Left, info.statement.bg, text);
        } else {
            words.ShowWords(info.statement.isClerk ? UIConversationWordsItem.WordType.Right : UIConversationWordsItem.WordType.Left, info.statement.bg, text);

            for(int i = 0; i < _agents.Count; ++i) {
                _agents[i]._agent.color = new Color(1.0f, 1.0f, 1.0f, _agentData[i].isClerk == info.statement.isClerk ? 1.0f : 0.5f);
            }
        }


        // GetPatternText fills the {key:id} placeholders in the text that is typed out.
        text = GetPatternText(text);

        words._wordsTxt.text = "";
        // One frame passes before the key watcher starts, so it can't see a key press made in the
        // frame this coroutine began.
        yield return null;


        // A timer for the current dialogue character proccess
        bool finishWords = false;
        // Any key press sets finishWords. The loop then shows the whole text at once and stops
        // typing.
        StartCoroutine(CheckInpout(() => {
            finishWords = true;
        }));

        string tempText = "";
        for(int i = 0; i < text.Length; ++i) {
            if(finishWords == true) {
                words._wordsTxt.text = text;
                yield return null;
                // Each change adds 0.1 to the content height, so a 40-character line grows it by
                // 4. Update compares this height with the view height to keep the end visible.
                _dialogContent.sizeDelta = new Vector2(_dialogContent.sizeDelta.x, _dialogContent.sizeDelta.y + 0.1f);
                break;
            }


            char character = text[i];
            tempText += character;
            // A backslash is added to the buffer without a delay or a redraw, so it appears
            // together with the next character.
            if(character != '\\') {
                yield return StartCoroutine(DelayPrint(subtitleDelays.characterDelay));

                words._wordsTxt.text = tempText;
                _dialogContent.sizeDelta = new Vector2(_dialogContent.sizeDelta.x, _dialogContent.sizeDelta.y + 0.1f);
            }

        }

        yield return new WaitForSeconds(subtitleDelays.finalDelay);

        // The _next marker is parented to the bubble background. It sits at the bottom-right
        // corner for left and center bubbles and at the bottom-left for right bubbles, and stays
        // until any key is pressed.
        if(_waitForInput) {
            Utility.SetParent(_next, words._rectBg);
            if(words.wordType != UIConversationWordsItem.WordType.Right) {
                _next.anchorMax = _next.anchorMin = Vector2.right;
                _next.anchoredPosition = Vector2.zero;
            } else {
                _next.anchorMax = _next.anchorMin = Vector2.zero;
                _next.anchoredPosition = Vector2.zero;
            }

            _next.gameObject.SetActive(true);
            while(Input.anyKeyDown == false) {
                yield return null;
            }
            _next.gameObject.SetActive(false);
        }
        info.Continue();
    }

    /// <summary>
    /// Waits until a frame in which some key is first pressed, then runs Do once.
    /// </summary>
    IEnumerator CheckInpout(Action Do) {
        while(Input.anyKeyDown == false) {
            yield return null;
        }
        Do();
    }

    IEnumerator DelayCall(float delay, Action Do) {
        yield return new WaitForSeconds(delay);
        Do();
    }

    /// <summary>
    /// Waits frame by frame until the summed frame times reach time. It lasts at least one frame
    /// for any positive time and returns at once for 0.
    /// </summary>
    IEnumerator DelayPrint(float time) {
        float timer = 0;
        while(timer < time) {
            timer += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// With the close button shown, the scroll view is 160 shorter. The scroll to the bottom is
    /// delayed 0.02 s so it reads the view height after the resize.
    /// </summary>
    private void ShowClose(bool show) {
        Utility.SetActive(_close, show);
        if(show) {
            _dialogScroll.sizeDelta = new Vector2(0.0f, - 160);
            StartCoroutine(DelayCall(0.02f, () => {
                _dialogContent.anchoredPosition = new Vector2(0.0f, _dialogContent.sizeDelta.y - _dialogScroll.rect.height);
            }));
        } else {
            _dialogScroll.sizeDelta = Vector2.zero;
        }
    }

    /// <summary>
    /// Returns the first inactive bubble. If none is free, it clones the first bubble under the
    /// same parent and adds the clone to the pool; the caller's ShowWords then activates it.
    /// </summary>
    protected UIConversationWordsItem GetWordsItem() {
        for(int i = 0; i < _words.Count; ++i) {
            if(_words[i].gameObject.activeSelf == false) {
                return _words[i];
            }
        }
        var trans = Instantiate(_words[0]);
        Utility.SetParent(trans.transform, _words[0].transform.parent);
        _words.Add(trans);
        return trans;
    }

    /// <summary>
    /// Repeatedly finds the first {…} token at or after start and replaces every copy of it. clerk,
    /// lodger and Item keys with an id after a colon become that entry's name. Gift tokens are kept
    /// and skipped past, and any other key is removed. For example, Hi {clerk:2} becomes Hi
    /// followed by the name of clerk config 2, while {Clerk:2} becomes empty because keys are
    /// compared case-sensitively.
    /// </summary>
    public static string GetPatternText(string text) {
        Regex regexPattern = new Regex(@"\{.*?\}", RegexOptions.IgnoreCase);
        int start = 0;
        while(true) {
            Match match = regexPattern.Match(text, start);
            if(match != null && match.Value != "") {
                string[] pats = match.Value.Replace("{", "").Replace("}", "").Split(new[] { ':' });
                var sub = "";
                if(pats.Length > 0) {
                    if(pats[0] == "clerk") {
                        sub = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgClerk(int.Parse(pats[1])).name;
                    } else if(pats[0] == "lodger") {
                        sub = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerRecordGet(int.Parse(pats[1])).Name;
                    } else if(pats[0] == "Item") {
                        sub = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgModuleItem(int.Parse(pats[1])).name;
                    } else if(pats[0] == "Gift") {
                        sub = match.Value;
                        start = match.Index + match.Length;
                    }
                }
                text = text.Replace(match.Value, sub);
            } else {
                break;
            }
        }

        return text;
    }

    /// <summary>
    /// Hides this panel through the UI manager and moves the event NPC to the WorldEventEnd state.
    /// </summary>
    public void OnCloseClick() {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click, false, 0f, 1f);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.WorldConversation);
        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.NPCGet(_npc).SetState(global::AgentData.State.WorldEventEnd, false);
    }
}
