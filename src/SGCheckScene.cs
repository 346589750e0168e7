using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spot-the-difference scene: Init picks which variant objects show, Update places circles on taps,
/// Settle scores circles against the chosen differences.
/// </summary>
public class SGCheckScene : MonoBehaviour
{
    public float _clickNumber = 2f;

    public float _circleRange = 0.5f;

    public float _limitH = 9.08f;

    public List<Transform> _rooms;

    public List<GameObject> _circles;

    public List<GameObject> _right;

    public List<GameObject> _wrong;

    protected int _diffCount;

    protected float _param;

    protected Vector3 _mousePosition;

    protected List<Transform> _diffTrans;

    public bool Clickable { get; set; }

    private void Awake()
    {
        // Screen width mapped to 10.8 units; e.g. at 1080 px wide one pixel is 0.01.
        _param = 10.8f / (float)Screen.width;
        _diffTrans = new List<Transform>();
    }

    public void Init(int room, int lodger)
    {
        // Returns 0..5 here, so roughly one in six scenes has no differences at all and every
        // circle will score as wrong.
        int num = Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, 6);
        if (num > 0)
        {
            // Room is 1-based, so room must be at least 1 and at most _rooms.Count.
            Transform transform = _rooms[room - 1];
            for (int i = 0; i < _rooms.Count; i++)
            {
                Utility.SetActive(_rooms[i].gameObject, i == room - 1);
            }

            List<Transform> list = new List<Transform>();
            for (int j = 0; j < transform.childCount; j++)
            {
                string name = transform.GetChild(j).name;
                // Only children named for this lodger or "Common" can host a difference; all
                // others are hidden up front.
                if (name.StartsWith(lodger.ToString()) || name.StartsWith("Common"))
                {
                    list.Add(transform.GetChild(j));
                }
                else
                {
                    transform.GetChild(j).gameObject.SetActive(value: false);
                }
            }

            // Stops early when candidates run out, so _diffCount can be below the rolled number;
            // each candidate is picked at most once.
            while (num > 0 && list.Count > 0)
            {
                int index = Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, list.Count);
                Transform transform2 = list[index];
                list.RemoveAt(index);
                // Exactly one child variant of the chosen group stays active and becomes the
                // answer to find.
                int index2 = Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, transform2.childCount);
                for (int k = 0; k < transform2.childCount; k++)
                {
                    if (k == index2)
                    {
                        _diffTrans.Add(transform2.GetChild(k));
                    }

                    transform2.GetChild(k).gameObject.SetActive(k == index2);
                }

                transform2.gameObject.SetActive(value: true);
                num--;
                _diffCount++;
            }

            // Candidate groups left unpicked are hidden so they show no variant.
            foreach (Transform item in list)
            {
                item.gameObject.SetActive(value: false);
            }

            // Assumes the first three children of this object are named by room number; only the
            // one matching this room stays on.
            for (int l = 0; l < 3; l++)
            {
                base.transform.GetChild(l).gameObject.SetActive(base.transform.GetChild(l).name == room.ToString());
            }
        }
        else
        {
            // Leaves the last child active, so the circle container must stay as the final child.
            for (int m = 0; m < base.transform.transform.childCount - 1; m++)
            {
                base.transform.GetChild(m).gameObject.SetActive(value: false);
            }
        }

        _circles[0].transform.parent.gameObject.SetActive(value: true);
    }

    public void Settle(out int correct, out int incorrect)
    {
        correct = 0;
        incorrect = 0;
        List<Transform> list = new List<Transform>();
        foreach (GameObject circle in _circles)
        {
            if (circle.activeSelf)
            {
                list.Add(circle.transform);
            }

            // Every circle is dimmed, including inactive pooled ones, so reused circles keep this
            // tint.
            circle.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.4f);
        }

        if (_diffCount == 0)
        {
            incorrect = list.Count;
            foreach (Transform item2 in list)
            {
                ShowResultMark(item2, right: false);
            }
        }
        else
        {
            // Each difference claims its nearest remaining circle; a claimed circle is removed so
            // one circle can never count for two differences.
            foreach (Transform item3 in _diffTrans)
            {
                int index = -1;
                float num = float.MaxValue;
                for (int i = 0; i < list.Count; i++)
                {
                    float num2 = Vector2.Distance(item3.position, list[i].position);
                    if (num2 < num)
                    {
                        num = num2;
                        index = i;
                    }
                }

                // With no circles left, num stays at MaxValue and the difference counts as missed.
                if (num <= _circleRange)
                {
                    correct++;
                    list.RemoveAt(index);
                    ShowResultMark(item3, right: true);
                }
                else
                {
                    incorrect++;
                    ShowResultMark(item3, right: false);
                }
            }

            // Circles not claimed by any difference are wrong guesses.
            foreach (Transform item4 in list)
            {
                incorrect++;
                ShowResultMark(item4, right: false);
            }
        }

        DebugManager.Log("Correct : " + correct + "   Incorrect : " + incorrect);
    }

    private void Update()
    {
        if (!Clickable)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            _mousePosition = Input.mousePosition;
        }

        if (!Input.GetMouseButtonUp(0))
        {
            return;
        }

        // Release more than _clickNumber pixels from the press is a drag, not a tap.
        if (Vector2.Distance(Input.mousePosition, _mousePosition) > _clickNumber)
        {
            return;
        }

        bool flag = false;
        if (Physics.Raycast(SingletonMonoBehaviour<GameRenderManager>.Instance._gameCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hitInfo))
        {
            GameObject gameObject = hitInfo.collider.gameObject;
            // Tapping an existing circle removes it instead of placing a new one.
            if (gameObject.name == "Circle")
            {
                gameObject.SetActive(value: false);
                flag = true;
            }
        }

        if (!flag)
        {
            Vector3 vector = SingletonMonoBehaviour<GameRenderManager>.Instance._gameCamera.ScreenToWorldPoint(Input.mousePosition);
            // Taps outside ±_limitH world units vertically are ignored.
            if (!(vector.y > _limitH) && !(vector.y < (0f - _limitH)))
            {
                GameObject circle = GetCircle();
                // Fixed depth keeps circles in front of the scene for the raycast and rendering.
                vector.z = -60f;
                circle.transform.position = vector;
                circle.SetActive(value: true);
            }
        }
    }

    /// <summary>
    /// Reuses an inactive circle, or clones the first one into the same parent when all are in use;
    /// _circles must hold at least one entry.
    /// </summary>
    private GameObject GetCircle()
    {
        foreach (GameObject circle in _circles)
        {
            if (!circle.gameObject.activeSelf)
            {
                return circle;
            }
        }

        GameObject gameObject = UnityEngine.Object.Instantiate(_circles[0]);
        gameObject.name = "Circle";
        Utility.SetParent(gameObject.transform, _circles[0].transform.parent);
        _circles.Add(gameObject);
        return gameObject;
    }

    private GameObject GetRight()
    {
        foreach (GameObject item in _right)
        {
            if (!item.gameObject.activeSelf)
            {
                return item;
            }
        }

        GameObject gameObject = UnityEngine.Object.Instantiate(_right[0]);
        gameObject.name = "Right";
        Utility.SetParent(gameObject.transform, _right[0].transform.parent);
        _right.Add(gameObject);
        return gameObject;
    }

    private GameObject GetWrong()
    {
        foreach (GameObject item in _wrong)
        {
            if (!item.gameObject.activeSelf)
            {
                return item;
            }
        }

        GameObject gameObject = UnityEngine.Object.Instantiate(_wrong[0]);
        gameObject.name = "Wrong";
        Utility.SetParent(gameObject.transform, _wrong[0].transform.parent);
        _wrong.Add(gameObject);
        return gameObject;
    }

    private void ShowResultMark(Transform target, bool right)
    {
        GameObject gameObject = (right ? GetRight() : GetWrong());
        Vector2 vector = target.position;
        // Keeps the mark's own z so it stays on its layer.
        gameObject.transform.position = new Vector3(vector.x, vector.y, gameObject.transform.position.z);
        gameObject.SetActive(value: true);
    }
}
