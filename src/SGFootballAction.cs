/*
 * Shows a drag-to-shoot aim indicator on a football agent: Show places it on the agent, Update
 * points the arrow away from the pointer and sizes it by distance, and Finish, on release, applies
 * a force opposite to the drag and tells the manager that an action happened.
 */
using UnityEngine;
using UnityEngine.UI;

public class SGFootballAction : MonoBehaviour
{
    public float _minDis = 50f;

    public RectTransform _rect;

    public RectTransform _arrow;

    public SGFootballManager _game;

    private SGFootballAgent _agent;

    private Vector2 _direction;

    private void Update()
    {
        if (!(null == _agent))
        {
            // After the sign flips, the direction runs from the pointer to the agent, the reverse
            // of the drag, so pulling back aims forward.
            _direction = _game.ScreenToFootAreaPosition(Input.mousePosition) - _agent._rect.anchoredPosition;
            _direction.x *= -1f;
            _direction.y *= -1f;
            _rect.localEulerAngles = new Vector3(0f, 0f, 0f - Vector2.SignedAngle(_direction, Vector2.right));
            float magnitude = _direction.magnitude;
            // The arrow appears only beyond _minDis and its length caps at 230; a distance of 300
            // shows a 230-long arrow.
            if (magnitude > _minDis)
            {
                if (magnitude > 230f)
                {
                    magnitude = 230f;
                }

                _arrow.sizeDelta = new Vector2(magnitude, 100f);
                Utility.SetActive(_arrow.gameObject, true);
            }
            else
            {
                Utility.SetActive(_arrow.gameObject, false);
            }
        }
    }

    public void Show(SGFootballAgent agent)
    {
        _agent = agent;
        _rect.anchoredPosition = agent._rect.anchoredPosition;
        base.gameObject.SetActive(value: true);
    }

    public void Finish()
    {
        if (!base.gameObject.activeSelf)
        {
            return;
        }

        base.gameObject.SetActive(value: false);
        // A hidden arrow means the drag was too short, and no force is applied.
        if (_arrow.gameObject.activeSelf)
        {
            _arrow.gameObject.SetActive(value: false);
            float magnitude = _direction.magnitude;
            if (magnitude > 230f)
            {
                // Caps the force length at 230: a direction of length 460 is halved.
                _direction *= 230f / magnitude;
            }

            _agent.AddPower(_direction);
            _game.DoAtion();
        }
    }
}
