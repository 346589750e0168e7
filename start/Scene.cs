// The game's scene, built in code: the cameras and canvases the code finds by name, the event system,
// one object per scene manager, and the few scene pieces whose inner layout the code relies on.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scene
{
    public static readonly string[] Canvases = { "CanvasNormal", "CanvasTop", "CanvasMessage" };

    // server: the game server's address (HttpManager._prefix). Without one, a loopback port where nothing
    // listens: a login ends in the game's own network error, and no run calls the address the code names.
    public static void Build(string server = null)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var roots = new List<GameObject>();

        // The UI camera looks at the canvases away from the game world; a canvas maps its pixels
        // (origin bottom left, as the views are laid out) onto the camera's view, as Unity's camera canvas does.
        Camera uiCamera = Root<Camera>("UICamera", roots);
        uiCamera.transform.position = new Vector3(1000f, 0f, -10f);
        float k = 2f * uiCamera.orthographicSize / Screen.height;
        Camera gameCamera = Root<Camera>("GameCamera", roots);
        gameCamera.transform.position = new Vector3(0f, 0f, -100f);
        var canvases = new Dictionary<string, Transform>();
        foreach (string name in Canvases)
        {
            Canvas canvas = Root<Canvas>(name, roots);
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = uiCamera;
            canvas.transform.position = new Vector3(1000f - Screen.width / 2f * k, -Screen.height / 2f * k, 0f);
            canvas.transform.localScale = new Vector3(k, k, 1f);
            canvases[name] = canvas.transform;
        }
        Root<EventSystem>("EventSystem", roots);

        // Managers; they wake after the cameras and canvases, which UIManager's Awake finds by name.
        Root<LuaManager>("LuaManager", roots);
        UIManager ui = Root<UIManager>("UIManager", roots);
        GameRenderManager render = Root<GameRenderManager>("GameRenderManager", roots);
        PoolManager pool = Root<PoolManager>("PoolManager", roots);
        HttpManager http = Root<HttpManager>("HttpManager", roots);
        Root<NotificationManager>("NotificationManager", roots);
        Root<GameManager>("GameManager", roots);

        pool._agentPrefab = Resources.Load<AgentRender>("Agent/Agent");
        render._gameCamera = gameCamera;
        render._apartment = Root<Apartment>("Apartment", roots);
        server = server ?? "http://127.0.0.1:1/";
        http._prefix = server.EndsWith("/") ? server : server + "/";

        // The speech bubbles over agents: a pool with one bubble, each side a background and a text.
        render._bubblePool = Child<UIAgentBubblePool>(canvases["CanvasTop"], "Bubbles", true);
        UIAgentBubble bubble = Child<UIAgentBubble>(render._bubblePool.transform, "Bubble", true);
        bubble._left = Child<Transform>(bubble.transform, "Left", true).gameObject;
        bubble._bgLeft = Child<Image>(bubble._left.transform, "Bg", true);
        bubble._leftText = Child<Text>(bubble._left.transform, "Text", true);
        bubble._right = Child<Transform>(bubble.transform, "Right", true).gameObject;
        bubble._bgRight = Child<Image>(bubble._right.transform, "Bg", true);
        bubble._rightText = Child<Text>(bubble._right.transform, "Text", true);
        render._bubblePool._bubbles = new List<UIAgentBubble> { bubble };

        // UIManager's hint, fade, money target and wish banner live on the message canvas, hidden.
        Transform message = canvases["CanvasMessage"];
        ui._hint = Child<UIHint>(message, "Hint", false);
        ui._hint._frame = Child<RectTransform>(ui._hint.transform, "Frame", true);
        ui._hint._text = Child<Text>(ui._hint._frame, "Text", true);
        ui._black = Child<Image>(message, "Black", false);
        ui._moneyPos = Child<RectTransform>(message, "MoneyPos", true);
        ui._dreamEffect = Child<UIDream>(message, "Dream", false);
        ui._dreamEffect._frame = Child<RectTransform>(ui._dreamEffect.transform, "Frame", true);
        Child<Text>(ui._dreamEffect._frame, "Text", true);
        // A tap on the banner's background puts it away.
        ui._dreamEffect._bg = Child<Image>(ui._dreamEffect.transform, "Bg", true);
        ui._dreamEffect._bg.gameObject.AddComponent<Button>().onClick.AddListener(ui._dreamEffect.Hide);

        foreach (GameObject root in roots)
        {
            PrefabLoader.FillSerializedReferences(root);
        }
        // No log panel in this scene.
        Object.DestroyImmediate(ui._log.gameObject);
        ui._log = null;

        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
    }

    static T Root<T>(string name, List<GameObject> roots) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static T Child<T>(Transform parent, string name, bool active) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(active);
        go.transform.SetParent(parent, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}
