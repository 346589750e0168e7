/*
 * Switches pages by index: clicking _tabs[i] shows _tabViews[i], highlights that button and hides
 * every other view. _tabViews must be at least as long as _tabs, each button's first child must
 * hold a Text, and OnEnable needs at least one tab, since it rewires all clicks and then opens the
 * first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UITabView : MonoBehaviour
{
    public Button[] _tabs;
    public RectTransform[] _tabViews;
    public Color _colorSelect = new Color(255f, 255f, 255f);
    public Color _colorNormal = new Color(183f, 184f, 190f);

    void OnEnable()
    {
        for (int i = 0; i < _tabs.Length; i++)
        {
            _tabs[i].onClick.RemoveAllListeners();
            // Copies the button into a per-iteration local so each click closure selects its own
            // button instead of reading the shared loop variable.
            var bt = _tabs[i];
            _tabs[i].onClick.AddListener(() => { SelectTab(bt); });

            _tabs[i].gameObject.GetComponent<Image>().enabled = false;
            _tabs[i].transform.GetChild(0).GetComponent<Text>().color = _colorNormal;
        }

        SelectTab(_tabs[0]);
    }

    void SelectTab(Button bt)
    {
        for (int i = 0; i < _tabs.Length; i++)
        {
            if (bt == _tabs[i])
            {
                _tabViews[i].gameObject.SetActive(true);
                _tabs[i].Select();

                _tabs[i].gameObject.GetComponent<Image>().enabled = true;
                _tabs[i].transform.GetChild(0).GetComponent<Text>().color = _colorSelect;
                // Moves the selected button to its parent's first child slot, so in uGUI it draws
                // beneath the other tabs.
                _tabs[i].transform.SetAsFirstSibling();
            }
            else
            {
                _tabViews[i].gameObject.SetActive(false);
                _tabs[i].gameObject.GetComponent<Image>().enabled = false;
                _tabs[i].transform.GetChild(0).GetComponent<Text>().color = _colorNormal;
            }
        }
    }

    public void OpenView(int index)
    {
        if(index >= 0 && index < _tabs.Length)
        {
            SelectTab(_tabs[index]);
        }
    }
}
