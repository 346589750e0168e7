/*
 * Shows a NodeCanvas dialogue tree as a full-screen story overlay. StartDialog loads a tree by
 * number, shows the StoryDialog UI through UIManager and restarts the controller on it. While
 * enabled, the component listens to the static DialogueTree events. A subtitle request runs a
 * coroutine that shows the background, portrait and typed or voiced text and then calls Continue;
 * a choice request builds buttons that call SelectOption. At finish, the static _storyDialog and
 * the _continueStoryEvent flag set by Open decide whether the story event is completed and a story
 * card shown before the UI hides.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using NodeCanvas.DialogueTrees;
using UnityEngine;
using UnityEngine.UI;

public class UIDialog : UIBaseFullRect
{
    public DialogueTreeController _dialogueTreeController;

    /// <summary>
    /// Number of the dialogue last passed to StartDialog; static so OnDialogueFinished can hand it
    /// to FinishStoryEvent and the story card.
    /// </summary>
    public static int _storyDialog;

    [Header("Input Options")]
    public bool skipOnInput;
    /// <summary>
    /// When set, every subtitle waits for a key press before continuing, and the final delay after
    /// typing is skipped.
    /// </summary>
    public bool waitForInput;

    [System.Serializable]
    public class SubtitleDelays
    {
        public float characterDelay = 0.05f;
        public float sentenceDelay = 0.5f;
        public float commaDelay = 0.1f;
        public float finalDelay = 1.2f;
    }

    [Header("Subtitles")]
    public Image _storyBg;
    public RectTransform subtitlesGroup;
    public Text actorSpeech;
    public UIDialogueActor actorPortrait;
    public RectTransform waitInputIndicator;
    public SubtitleDelays subtitleDelays = new SubtitleDelays();
    public List<AudioClip> typingSounds;

    [Header("Multiple Choice")]
    public RectTransform optionsGroup;
    [Header("Multiple Choice")]
    public RectTransform optionsImageGroup;
    public Button optionButton;
    public Button optionImageButton;

    /// <summary>
    /// Maps each cloned option button to the option value handed to SelectOption; a new map is
    /// built for every choice request.
    /// </summary>
    private Dictionary<Button, int> cachedButtons;
    private Vector2 originalSubsPosition;
    /// <summary>
    /// Set by CountDown and cleared by Finalize, so a running countdown stops once a choice is
    /// made.
    /// </summary>
    private bool isWaitingChoice;
    /// <summary>
    /// Read from Open's first argument; when true, finishing the dialogue completes the story event
    /// instead of only hiding the UI.
    /// </summary>
    protected bool _continueStoryEvent;

    /// <summary>
    /// Loads the tree from "DialogTree/&lt;dialog&gt;" and returns false without showing anything
    /// when it is missing. _storyDialog is set before the load, so a failed call still changes it.
    /// Stopping the controller before swapping the graph ends any dialogue still running on it.
    /// </summary>
    public static bool StartDialog(int dialog,bool fromEvent = false)
    {
        _storyDialog = dialog;
        var graph = ResourceManager.Load<DialogueTree>("DialogTree/" + dialog);
        if(null == graph)
        {
            return false;
        }
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.StoryDialog, UIManager.CanvasType.CanvasTop,fromEvent);
        var ui = SingletonMonoBehaviour<UIManager>.Instance.GetUI(UIManager.UIType.StoryDialog, UIManager.CanvasType.CanvasTop) as UIDialog;
        ui._dialogueTreeController.StopBehaviour();
        ui._dialogueTreeController.graph = graph;
        ui._dialogueTreeController.StartDialogue();
        return true;
    }

    void OnStartDialogueByID(DialogueTree dialogue, System.Action callback)
    {
        if (null != dialogue)
            OnStartDialogue(dialogue);
    }

    void OnStartDialogue(DialogueTree dialogue)
    {
        if (dialogue != null)
        {
            // The running dialogue is stopped only when this object is active; on an inactive
            // object the graph is replaced and started directly.
            if (gameObject.activeSelf)
                _dialogueTreeController.StopBehaviour();

            _dialogueTreeController.graph = dialogue;
            _dialogueTreeController.StartDialogue();
        }
    }

    public override void Open(params object[] argument)
    {
        base.Open(argument);
        _storyBg.gameObject.SetActive(false);
        // argument[0] must be a bool; an empty argument array or a value of another type throws
        // here.
        _continueStoryEvent = (bool) argument[0];
        // Calling Start here hides the wait indicator and recaptures the subtitle position on
        // every open, not only on the first one.
        Start();
    }

    AudioSource _localSource;

    /// <summary>
    /// Adds an AudioSource to this object on first use and reuses it afterwards; it plays the
    /// typing sounds and is the fallback voice source.
    /// </summary>
    AudioSource localSource
    {
        get
        {
            if (_localSource != null)
                return _localSource;

            else return _localSource = gameObject.AddComponent<AudioSource>();
        }
    }

    /// <summary>
    /// Hides both option panels and both template buttons; the templates are only cloned and are
    /// never shown themselves.
    /// </summary>
    protected void Awake()
    {
        optionsGroup.gameObject.SetActive(false);
        optionsImageGroup.gameObject.SetActive(false);
        optionButton.gameObject.SetActive(false);
        optionImageButton.gameObject.SetActive(false);
    }

    public void InitListen()
    {
    }

    /// <summary>
    /// The DialogueTree events are static, so subscribing only while enabled keeps a disabled
    /// dialog from reacting; OnDisable removes the same five handlers.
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
        // Clearing the sprite makes the next dialogue start without the previous background.
        _storyBg.gameObject.SetActive(false);
        _storyBg.sprite = null;
        StopTypeSound();
        SingletonMonoBehaviour<GameRenderManager>.Instance.ResetBGM();
    }

    protected override void Start()
    {
        base.Start();
        waitInputIndicator.gameObject.SetActive(false);
        // Finalize moves the subtitles back to this position after a choice that shows the last
        // statement.
        originalSubsPosition = subtitlesGroup.transform.position;
    }

    void LateUpdate()
    {
    }

    private void OnDialogueStarted(DialogueTree dlg)
    {
    }

    /// <summary>
    /// A pause hides subtitles and both option panels but leaves any option buttons in place.
    /// </summary>
    private void OnDialoguePaused(DialogueTree dlg)
    {
        subtitlesGroup.gameObject.SetActive(false);
        optionsGroup.gameObject.SetActive(false);
        optionsImageGroup.gameObject.SetActive(false);
    }

    private void OnDialogueFinished(DialogueTree dlg)
    {
        subtitlesGroup.gameObject.SetActive(false);
        optionsGroup.gameObject.SetActive(false);
        optionsImageGroup.gameObject.SetActive(false);
        // Destroys buttons left from an unanswered choice; the null check skips buttons that Unity
        // already destroyed.
        if (cachedButtons != null)
        {
            foreach (Button b in cachedButtons.Keys)
            {
                if (b != null)
                {
                    Destroy(b.gameObject);
                }
            }
            cachedButtons = null;
        }
        // Without the story-event flag the dialog only hides. With it, the story event is marked
        // finished; if the config marks this dialogue as a story card, the hide is passed to the
        // StoryCard UI as a UnityEvent instead of running here.
        if (!_continueStoryEvent)
        {
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.StoryDialog, UIManager.CanvasType.CanvasTop);
        }
        else {
            SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.FinishStoryEvent(_storyDialog);

            if (SingletonMonoBehaviour<LuaManager>.Instance.IsCfgStoryCard(_storyDialog))
            {
                var unity = new UnityEngine.Events.UnityEvent();
                unity.AddListener(() => {
                    SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.StoryDialog, UIManager.CanvasType.CanvasTop);
                });
                SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show,UIManager.UIType.StoryCard,UIManager.CanvasType.CanvasTop, _storyDialog, unity, true);
            }
            else {
                SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.StoryDialog, UIManager.CanvasType.CanvasTop);
            }
        }
    }

    private void OnSubtitlesRequest(SubtitlesRequestInfo info)
    {
        // Becoming the last sibling draws the dialog above the other UI under the same parent.
        GetComponent<RectTransform>().SetAsLastSibling();
        // Stored so Skip can continue this request.
        _info = info;
        StartCoroutine(Internal_OnSubtitlesRequestInfo(info));
    }

    private SubtitlesRequestInfo _info;

    /// <summary>
    /// Stops every coroutine on this component, including the typing and any choice countdown, then
    /// advances the stored request at once.
    /// </summary>
    public void Skip()
    {
        if (_info != null)
        {
            StopAllCoroutines();
            _info.Continue();
        }
    }

    public static string GetPatternTextPara(string text, string key)
    {
        return "";
    }

    public static string GetPatternText(string text)
    {
        return text;
    }

    /// <summary>
    /// Order: wait for CanNext, show background and portrait, then either play the voice clip with
    /// the full text or type the text letter by letter, stop the portrait animation, optionally
    /// wait for a key, and finally call Continue on the request.
    /// </summary>
    IEnumerator Internal_OnSubtitlesRequestInfo(SubtitlesRequestInfo info)
    {
        // CanNext returns true, so this loop ends without yielding.
        while(!CanNext())
        {
            yield return null;
        }
        var text = info.statement.text;
        var audio = info.statement.audio;
        var actor = info.actor;

        subtitlesGroup.gameObject.SetActive(true);
        actorSpeech.text = "";

        // The background path is Texture/Story/Image/<scene type>/<bg>; it is shown only if the
        // sprite loads, and an empty bg leaves the previous background as it is.
        if (!string.IsNullOrEmpty(info.statement.bg))
        {
            _storyBg.sprite = ResourceManager.Load<Sprite>("Texture/Story/Image/"+ SingletonMonoBehaviour<GameManager>.Instance.GetImageSceneType()+"/" + info.statement.bg);
            if(null != _storyBg.sprite)
            {
                _storyBg.SetNativeSize();
                _storyBg.gameObject.SetActive(true);
            }
        }

        // An actor number above zero shows the animated portrait; zero or less hides it.
        if (info.statement.actor > 0)
        {
            actorPortrait.gameObject.SetActive(true);
            actorPortrait.Show(info.statement.actor,info.statement.isClerk,info.statement.effect);
        }
        else
        {
            actorPortrait.gameObject.SetActive(false);
        }

        yield return null;
        if (audio != null)
        {
            // The voice plays on the actor's own AudioSource when its transform has one, otherwise
            // on localSource. The full text appears at once and the loop waits out the clip
            // length, ending early on a key press when skipOnInput is set.
            var a = actor.transform != null ? actor.transform.GetComponent<AudioSource>() : null;
            var playSource = (a != null) ? a : localSource;
            {
                playSource.clip = audio;
                playSource.Play();
                actorSpeech.text = text;
                var timer = 0f;
                while(timer < audio.length)
                {
                    if(skipOnInput && Input.anyKeyDown)
                    {
                        playSource.Stop();
                        break;
                    }
                    timer += Time.deltaTime;
                    yield return null;
                }
            }
        }

        if (audio == null) {
            var tempText = "";
            bool inputDown = false;
            // CheckInput runs alongside and sets inputDown on the first key press; the loop then
            // shows the whole text and stops typing.
            if (skipOnInput)
                StartCoroutine(CheckInput(() => { inputDown = true; }));

            // One random typing clip plays once at the start of the line, not once per character.
            PlayTypeSound();

            for (int i = 0; i < text.Length; i++)
            {

                if (skipOnInput && inputDown)
                {
                    actorSpeech.text = text;
                    yield return null;
                    break;
                }
                // If a pause or finish hides the subtitles mid-typing, the coroutine ends without
                // calling Continue.
                if (!subtitlesGroup.gameObject.activeSelf)
                    yield break;

                var letter = text[i];
                tempText += letter;

                // A backslash is added to the text but gets no delay and no display update of its
                // own; it appears together with the next character.
                if (letter == '\\')
                    continue;

                // With the defaults, "Hi." takes 0.05 + 0.05 + 0.05 + 0.5 = 0.65 s before the
                // final delay.
                yield return StartCoroutine(DelayPrint(subtitleDelays.characterDelay));
                if(letter == '.' || letter == '!' || letter == '?')
                    yield return StartCoroutine(DelayPrint(subtitleDelays.sentenceDelay));
                if(letter == ',')
                    yield return StartCoroutine(DelayPrint(subtitleDelays.commaDelay));
                actorSpeech.text = tempText;
            }

            if(!waitForInput)
                yield return StartCoroutine(DelayPrint(subtitleDelays.finalDelay));
        }

        // Stops the talking animation and shows the portrait's first frame.
        actorPortrait.Stop();

        // The indicator stays visible until a key goes down in some later frame.
        if (waitForInput)
        {
            waitInputIndicator.gameObject.SetActive(true);
            while (!Input.anyKeyDown)
            {
                yield return null;
            }
            while (!CanNext())
            {
                yield return null;
            }
            waitInputIndicator.gameObject.SetActive(false);
        }
        yield return null;
        info.Continue();
    }

    void PlayTypeSound()
    {
        // An empty list plays nothing and a null entry is skipped; the volume is random between
        // 0.6 and 1.
        if (typingSounds.Count > 0)
        {
            var clip = typingSounds[Random.Range(0, typingSounds.Count)];
            if (clip != null)
                localSource.PlayOneShot(clip, Random.Range(0.6f, 1f));
        }
    }

    void StopTypeSound()
    {
        localSource.Stop();
    }

    /// <summary>
    /// Waits for the first key press, then for CanNext, then runs the action once.
    /// </summary>
    private IEnumerator CheckInput(System.Action Do)
    {
        while (!Input.anyKeyDown)
        {
            yield return null;
        }
        while (!CanNext())
        {
            yield return null;
        }
        Do();
    }

    bool CanNext()
    {
        return true;
    }

    /// <summary>
    /// Adds up scaled frame time, so the wait ends on the first frame at or past the given seconds;
    /// a time of zero or less skips the loop.
    /// </summary>
    private IEnumerator DelayPrint(float time)
    {
        var timer = 0f;
        while (timer < time)
        {
            timer += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Image choices load each option's sprite from the scene-type folder, falling back to the Day
    /// folder, and get no countdown. Text choices get a label, and a countdown when availableTime
    /// is positive. Both kinds fade their panel in over 0.5 s with DOTween and map each clone to
    /// its option value.
    /// </summary>
    void OnMultipleChoiceRequest(MultipleChoiceRequestInfo info)
    {
        GetComponent<RectTransform>().SetAsLastSibling();

        if (info._isImage)
        {
            optionsGroup.gameObject.SetActive(false);
            optionsImageGroup.gameObject.SetActive(true);
            optionsImageGroup.GetComponent<CanvasGroup>().alpha = 0f;
            optionsImageGroup.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
            cachedButtons = new Dictionary<Button, int>();
            var num = 0;
            foreach (var o in info.options)
            {
                var btn = Instantiate(optionImageButton);
                btn.gameObject.SetActive(true);
                // Passing false keeps the clone's local layout values under the template's parent
                // instead of its world position.
                btn.transform.SetParent(optionImageButton.transform.parent, false);
                var img = btn.GetComponentInChildren<Image>();
                img.sprite = ResourceManager.Load<Sprite>("Texture/Story/Image/" + SingletonMonoBehaviour<GameManager>.Instance.GetImageSceneType() + "/" + o.Key.text);
                if(null == img.sprite)
                {
                    img.sprite = ResourceManager.Load<Sprite>("Texture/Story/Image/Day/" + o.Key.text);
                }
                img.SetNativeSize();
                cachedButtons.Add(btn, o.Value);
                btn.onClick.AddListener(() => {
                    SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click,false);
                    // The lambda captures this iteration's btn, so each click looks up its own
                    // option value.
                    Finalize(info, cachedButtons[btn]);
                });
                num++;
            }
            // The subtitles stay on so the question line remains visible alongside the options.
            subtitlesGroup.gameObject.SetActive(true);
        }
        else {
            optionsGroup.gameObject.SetActive(true);
            optionsImageGroup.gameObject.SetActive(false);
            optionsGroup.GetComponent<CanvasGroup>().alpha = 0f;
            optionsGroup.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
            cachedButtons = new Dictionary<Button, int>();
            var num = 0;
            foreach (var o in info.options)
            {
                var btn = Instantiate(optionButton);
                btn.gameObject.SetActive(true);
                btn.transform.SetParent(optionButton.transform.parent, false);
                btn.GetComponentInChildren<Text>().text = o.Key.text;
                cachedButtons.Add(btn, o.Value);
                btn.onClick.AddListener(() => {
                    SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click,false);
                    Finalize(info, cachedButtons[btn]);
                });
                num++;
            }

            subtitlesGroup.gameObject.SetActive(true);

            if (info.availableTime > 0)
            {
                StartCoroutine(CountDown(info));
            }
        }
    }

    /// <summary>
    /// Fades every CanvasRenderer in the text options from alpha 1 to 0 over availableTime. For
    /// example, with 4 s, after 1 s the alpha is Lerp(1, 0, 0.25) = 0.75. If no choice is made in
    /// time, the last option value in enumeration order is selected.
    /// </summary>
    private IEnumerator CountDown(MultipleChoiceRequestInfo info)
    {
        isWaitingChoice = true;
        var timer = 0f;
        while (timer < info.availableTime)
        {
            if (!isWaitingChoice)
                yield break;

            timer += Time.deltaTime;
            SetMassAlpha(optionsGroup, Mathf.Lerp(1f, 0f, timer / info.availableTime));
            yield return null;
        }
        if (isWaitingChoice)
            Finalize(info, info.options.Values.Last());
    }

    /// <summary>
    /// Clears isWaitingChoice first so a running CountDown stops. Alpha is reset to 1 before hiding
    /// whichever panel is shown, so renderers faded by CountDown are visible next time. This
    /// request's buttons are destroyed before the chosen value goes to SelectOption.
    /// </summary>
    private void Finalize(MultipleChoiceRequestInfo info, int index)
    {
        isWaitingChoice = false;
        if (optionsGroup.gameObject.activeSelf)
        {
            SetMassAlpha(optionsGroup, 1f);
            optionsGroup.gameObject.SetActive(false);
        }
        else if (optionsImageGroup.gameObject.activeSelf) {
            SetMassAlpha(optionsImageGroup, 1f);
            optionsImageGroup.gameObject.SetActive(false);
        }
        // When the last statement is shown with the options, the subtitles are hidden and moved
        // back to the position captured in Start.
        if (info.showLastStatement)
        {
            subtitlesGroup.gameObject.SetActive(false);
            subtitlesGroup.transform.position = originalSubsPosition;
        }
        foreach (Button b in cachedButtons.Keys)
        {
            Destroy(b.gameObject);
        }
        info.SelectOption(index);
    }

    /// <summary>
    /// Sets the same alpha on every active CanvasRenderer under root, root included; this is
    /// separate from the CanvasGroup alpha tweened in OnMultipleChoiceRequest.
    /// </summary>
    private void SetMassAlpha(RectTransform root, float alpha)
    {
        var renderers = root.GetComponentsInChildren<CanvasRenderer>();
        foreach (var r in renderers)
            r.SetAlpha(alpha);
    }
}
