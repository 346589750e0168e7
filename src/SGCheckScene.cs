/*
 * Runs a spot-the-difference round: Init picks a room and turns on a random set of difference
 * objects, Update lets the player place and remove circle markers while Clickable is true, and
 * Settle matches the markers against the differences and shows right or wrong marks. Circles and
 * marks come from pools that reuse an inactive object and clone the first entry when none are
 * free, so each pool list needs at least one element. Init must run before Settle, since Settle
 * reads the differences that Init records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SGCheckScene : MonoBehaviour
{
    /// <summary>
    /// Largest movement between press and release, in screen pixels, that still counts as a click
    /// rather than a drag.
    /// </summary>
    public float _clickNumber = 2f;

    /// <summary>
    /// World-space distance within which a circle counts as marking a difference in Settle.
    /// </summary>
    public float _circleRange = 0.5f;

    /// <summary>
    /// Circles are placed only when the clicked world point's y lies within plus or minus this
    /// value.
    /// </summary>
    public float _limitH = 9.08f;

    /// <summary>
    /// Init indexes this list with room - 1, so room numbers start at 1.
    /// </summary>
    public List<Transform> _rooms;

    public List<GameObject> _circles;

    public List<GameObject> _right;

    public List<GameObject> _wrong;

    /// <summary>
    /// Number of difference groups turned on by Init; zero means every placed circle is judged
    /// wrong.
    /// </summary>
    protected int _diffCount;

    protected float _param;

    protected Vector3 _mousePosition;

    /// <summary>
    /// The active variant child of each chosen group, in pick order; Settle checks the differences
    /// in this order.
    /// </summary>
    protected List<Transform> _diffTrans;

    public bool Clickable { get; set; }

    private void Awake()
    {
        _param = 10.8f / (float)Screen.width;
        _diffTrans = new List<Transform>();
    }

    public void Init(int room, int lodger)
    {
        // Draws how many differences to try to show; zero takes the else branch, which hides every
        // child of this object except the last.
        int diffs = Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, 6);
        if (diffs > 0)
        {
            Transform scene = _rooms[room - 1];
            for (int i = 0; i < _rooms.Count; i++)
            {
                Utility.SetActive(_rooms[i].gameObject, i == room - 1);
            }

            List<Transform> candidates = new List<Transform>();
            // Only children whose names start with the lodger number or with Common can become
            // differences; all others are hidden.
            for (int j = 0; j < scene.childCount; j++)
            {
                string name = scene.GetChild(j).name;
                if (name.StartsWith(lodger.ToString()) || name.StartsWith("Common"))
                {
                    candidates.Add(scene.GetChild(j));
                }
                else
                {
                    scene.GetChild(j).gameObject.SetActive(value: false);
                }
            }

            // Each pass removes one random group from the candidates, so no group is picked twice;
            // running out of candidates ends the loop before diffs reaches zero.
            while (diffs > 0 && candidates.Count > 0)
            {
                int index = Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, candidates.Count);
                Transform group = candidates[index];
                candidates.RemoveAt(index);
                // Exactly one child of the group stays active, and that child is recorded as the
                // difference.
                int variant = Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, group.childCount);
                for (int k = 0; k < group.childCount; k++)
                {
                    if (k == variant)
                    {
                        _diffTrans.Add(group.GetChild(k));
                    }

                    group.GetChild(k).gameObject.SetActive(k == variant);
                }

                group.gameObject.SetActive(value: true);
                diffs--;
                _diffCount++;
            }

            // Groups that were not picked are hidden, so only the chosen differences show.
            foreach (Transform item in candidates)
            {
                item.gameObject.SetActive(value: false);
            }

            // Among the first three children of this object, only the one named after the room
            // number stays active.
            for (int i = 0; i < 3; i++)
            {
                base.transform.GetChild(i).gameObject.SetActive(base.transform.GetChild(i).name == room.ToString());
            }
        }
        else
        {
            for (int i = 0; i < base.transform.childCount - 1; i++)
            {
                base.transform.GetChild(i).gameObject.SetActive(value: false);
            }
        }

        // Turns on the container of the circles, taken as the parent of the first pooled circle.
        _circles[0].transform.parent.gameObject.SetActive(value: true);
    }

    /// <summary>
    /// Greedy matching: each difference, in pick order, claims the nearest unclaimed active circle
    /// if it lies within _circleRange, and every circle left unclaimed counts as incorrect. For
    /// example, with two differences and three circles, a circle 0.3 from the first difference
    /// makes it correct and is removed; if the second difference's nearest circle is 0.9 away it is
    /// incorrect, and the two leftover circles bring incorrect to 3.
    /// </summary>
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

            // Every circle, active or not, is faded to 40 percent alpha.
            circle.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.4f);
        }

        if (_diffCount == 0)
        {
            incorrect = list.Count;
            foreach (Transform circle in list)
            {
                ShowResultMark(circle, right: false);
            }
        }
        else
        {
            foreach (Transform diff in _diffTrans)
            {
                int index = -1;
                float nearest = float.MaxValue;
                for (int i = 0; i < list.Count; i++)
                {
                    // Distance uses only x and y, so the circles' fixed z of -60 plays no part.
                    float distance = Vector2.Distance(diff.position, list[i].position);
                    if (distance < nearest)
                    {
                        nearest = distance;
                        index = i;
                    }
                }

                // With no circles left, nearest stays at MaxValue and the difference counts as
                // missed.
                if (nearest <= _circleRange)
                {
                    correct++;
                    // Removing the matched circle stops it from also matching a later difference.
                    list.RemoveAt(index);
                    ShowResultMark(diff, right: true);
                }
                else
                {
                    incorrect++;
                    ShowResultMark(diff, right: false);
                }
            }

            foreach (Transform circle in list)
            {
                incorrect++;
                ShowResultMark(circle, right: false);
            }
        }

        DebugManager.Log("Correct : " + correct + "   Incorrect : " + incorrect);
    }

    /// <summary>
    /// A press followed by a release within _clickNumber pixels is a click; clicking a circle
    /// removes it, and clicking elsewhere places a circle at that point.
    /// </summary>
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

        if (Vector2.Distance(Input.mousePosition, _mousePosition) > _clickNumber)
        {
            return;
        }

        bool removed = false;
        // Only colliders on objects named Circle count; GetCircle names its clones Circle so they
        // can be removed the same way.
        if (Physics.Raycast(SingletonMonoBehaviour<GameRenderManager>.Instance._gameCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hitInfo))
        {
            GameObject hit = hitInfo.collider.gameObject;
            if (hit.name == "Circle")
            {
                hit.SetActive(value: false);
                removed = true;
            }
        }

        if (!removed)
        {
            Vector3 vector = SingletonMonoBehaviour<GameRenderManager>.Instance._gameCamera.ScreenToWorldPoint(Input.mousePosition);
            // Clicks above _limitH or below -_limitH place nothing.
            if (!(vector.y > _limitH) && !(vector.y < (0f - _limitH)))
            {
                GameObject circle = GetCircle();
                vector.z = -60f;
                circle.transform.position = vector;
                circle.SetActive(value: true);
            }
        }
    }

    /// <summary>
    /// Returns the first inactive circle, or clones the first circle under the same parent and adds
    /// it to the pool; _circles must not be empty.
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

        GameObject clone = UnityEngine.Object.Instantiate(_circles[0]);
        clone.name = "Circle";
        Utility.SetParent(clone.transform, _circles[0].transform.parent);
        _circles.Add(clone);
        return clone;
    }

    /// <summary>
    /// Same pooling as GetCircle, for right marks.
    /// </summary>
    private GameObject GetRight()
    {
        foreach (GameObject item in _right)
        {
            if (!item.gameObject.activeSelf)
            {
                return item;
            }
        }

        GameObject clone = UnityEngine.Object.Instantiate(_right[0]);
        clone.name = "Right";
        Utility.SetParent(clone.transform, _right[0].transform.parent);
        _right.Add(clone);
        return clone;
    }

    /// <summary>
    /// Same pooling as GetCircle, for wrong marks.
    /// </summary>
    private GameObject GetWrong()
    {
        foreach (GameObject item in _wrong)
        {
            if (!item.gameObject.activeSelf)
            {
                return item;
            }
        }

        GameObject clone = UnityEngine.Object.Instantiate(_wrong[0]);
        clone.name = "Wrong";
        Utility.SetParent(clone.transform, _wrong[0].transform.parent);
        _wrong.Add(clone);
        return clone;
    }

    private void ShowResultMark(Transform target, bool right)
    {
        GameObject mark = right ? GetRight() : GetWrong();
        Vector2 vector = target.position;
        // Keeps the mark's own z and takes only x and y from the target.
        mark.transform.position = new Vector3(vector.x, vector.y, mark.transform.position.z);
        mark.SetActive(value: true);
    }
}
