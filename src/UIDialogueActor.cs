/*
 * Animates an actor portrait by swapping numbered sprite frames on a timer. Show resets the frame
 * counter and has ShowTalk repeat every _deltaTime seconds. Each tick loads the next frame and
 * wraps to frame 1 when that frame is missing. Stop cancels the timer and shows frame 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDialogueActor : MonoBehaviour
{
    public float _deltaTime = 0.5f; 

    public Image _actorImage;
    public Image _bgImage;

    protected int _talkIndex;
    protected int _agent;
    protected bool _isClerk;
    protected string _imageStr;
    public void Show(int lodger,bool isClerk,string effect)
    {
        _talkIndex = 0;
        _agent = lodger;
        _isClerk = isClerk;
        InvokeRepeating("ShowTalk", 0, _deltaTime);

        if(effect == "black")
        {
            _actorImage.color = Color.black;
        }
        else {
            _actorImage.color = Color.white;
        }

        // An effect of the form Image_X uses X as the frame prefix, and any other effect uses
        // Talk. Separately, "black" tints the portrait black, and every other effect leaves it
        // white.
        if (effect != null && effect.StartsWith("Image_"))
        {
            _imageStr = effect.Split('_')[1];
        }
        else {
            _imageStr = "Talk";
        }
    }

    public void Stop()
    {
        CancelInvoke();
        _talkIndex = 0;
        ShowTalk();
    }

    void ShowTalk()
    {
        _talkIndex++;
        Sprite img = null;
        // A clerk with agent 0 uses the computer_Day sheet with frames named 1, 2 and so on.
        // Everyone else uses Animations/Agent/<Clerk|Lodger>_<agent>_Day with frames named
        // <prefix>-<n>. Example: lodger 3 with prefix Talk steps through Talk-1, Talk-2 and wraps
        // back to Talk-1 when the next frame is missing.
        if(_isClerk && _agent == 0)
        {
            img = ResourceManager.FindSprite(
            string.Format("Texture/UI/computer_Day"),
            _talkIndex.ToString());
            if(null == img)
            {
                _talkIndex = 1;
                img = ResourceManager.FindSprite(
                    string.Format("Texture/UI/computer_Day"),"1");
            }
        }
        else
        {
            var isClerkStr = _isClerk ? "Clerk" : "Lodger";
            img = ResourceManager.FindSprite(
                string.Format("Animations/Agent/{2:S}_{0:S}_{1:S}", _agent.ToString(), "Day", isClerkStr), _imageStr + "-" + _talkIndex);

            if (null == img)
            {
                _talkIndex = 1;
                img = ResourceManager.FindSprite(
                    string.Format("Animations/Agent/{2:S}_{0:S}_{1:S}", _agent.ToString(), "Day", isClerkStr), _imageStr + "-1");
            }
        }

        _actorImage.sprite = img;
        _actorImage.SetNativeSize();
    }
}
