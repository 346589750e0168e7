/*
 * Presents the bus station area. While enabled, it subscribes to the explore system's car events,
 * sliding the car from _comeX to 0 on arrival and to _leaveX on departure, each over 2 seconds.
 * Update prints the explore timer as minutes and seconds plus one of two labels chosen by whether
 * a car is present, or 00:00 until the explore tutorial is finished. Show places the car directly
 * from the current car and replaces the world UI with the station UI, which Hide removes; ShowBag
 * and ShowSeat forward to that station UI.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Apartment Area Station.
/// </summary>
public class ApartmentAreaStation : ApartmentArea
{
    /// <summary>
    /// 汽车抵达的位置Y
    /// </summary>
    public float _posY = 1.5f;
    /// <summary>
    /// 汽车到达时的位置X
    /// </summary>
    public float _comeX = 9f;
    /// <summary>
    /// 汽车离开到达的位置X
    /// </summary>
    public float _leaveX = -9f;

    /// <summary>
    /// 计时器.
    /// </summary>
    public TextMesh _timer;
    /// <summary>
    /// 汽车.
    /// </summary>
    public SpriteRenderer _car;

    #region 构造销毁
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Handlers are added here and removed in OnDisable, so each enable subscribes once; if no game
    /// is loaded, nothing is subscribed.
    /// </summary>
    private void OnEnable()
    {
        if (GameManager.Instance.game != null)
        {
            GameManager.Instance.game._explore._onCarCame += OnCarCome;
            GameManager.Instance.game._explore._onCarLeft += OnCarLeft;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (GameManager.Instance.game != null)
        {
            GameManager.Instance.game._explore._onCarCame -= OnCarCome;
            GameManager.Instance.game._explore._onCarLeft -= OnCarLeft;
        }
    }
    #endregion

    #region MonoBehaviour
    private void Update()
    {
        var game = GameManager.Instance.game;
        if (game != null && game._explore._tutorialFinished)
        {
            var timer = GameManager.Instance.game._explore._timer;
            // For 3 minutes 7 seconds this gives 03:07 followed by the label for _currentCar above
            // zero or for no car.
            this._timer.text = string.Format("{0:S}:{1:S}{2:S}", timer.Minute.ToString("00"), timer.Second.ToString("00"), game._explore._currentCar > 0 ? "出发" : "抵达"); 
        }
        else
        {
            this._timer.text = "00:00";
        }
    }
    #endregion
    #region 方法
    /// <summary>
    /// 汽车到达
    /// </summary>
    protected void OnCarCome()
    {
        // Events that fire while the area is inactive are ignored; Show sets the car position
        // directly when the area opens.
        if (!gameObject.activeSelf)
            return;

        this.ShowCar(GameManager.Instance.game._explore._currentCar);
        this._car.transform.localPosition = new Vector3(_comeX, this._posY);

        this._car.transform.DOLocalMoveX(0, 2);
    }
    /// <summary>
    /// 汽车离站
    /// </summary>
    protected void OnCarLeft()
    {
        if (!gameObject.activeSelf)
            return;

        // Once the car has left, it is reset to _comeX so the next arrival starts from the same
        // place.
        this._car.transform.DOLocalMoveX(_leaveX, 2).onComplete = () =>
        {
            this._car.transform.localPosition = new Vector3(_comeX, this._posY);

        };
    }

    /// <summary>
    /// 显示车.
    /// </summary>
    /// <param name="car">Car.</param>
    protected void ShowCar(int car)
    {
        // The sprite is looked up by car number; car 3 loads Texture/Explore/Car/3.
        this._car.sprite = ResourceManager.Load<Sprite>("Texture/Explore/Car/" + car);
    }

    /// <summary>
    /// 显示
    /// </summary>
    public override void Show()
    {
        base.Show();

        // Kills any running slide so an old tween does not overwrite the position set below.
        this._car.transform.DOKill();

        var car = GameManager.Instance.game._explore._currentCar;
        // A current car above zero is drawn already parked at x 0; otherwise the car stays at
        // _comeX.
        if (car > 0)
        {
            this._car.transform.localPosition = new Vector3(0, this._posY);
            ShowCar(car);
        }
        else
        {
            this._car.transform.localPosition = new Vector3(_comeX, this._posY);
        }

        UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.World, UIManager.CanvasType.CanvasTop);
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Station, UIManager.CanvasType.CanvasTop);
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Station, UIManager.CanvasType.CanvasTop);
    }

    #endregion


    /// <summary>
    /// 显示行李
    /// </summary>
    public void ShowBag()
    {
        (UIManager.Instance.GetUI(UIManager.UIType.Station, UIManager.CanvasType.CanvasTop) as UIStation).ShowBag(true);
    }
    /// <summary>
    /// 显示座位
    /// </summary>
    public void ShowSeat()
    {
        (UIManager.Instance.GetUI(UIManager.UIType.Station, UIManager.CanvasType.CanvasTop) as UIStation).ShowSeat();
    }
}
