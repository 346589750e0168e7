/*
 * Shows the name of a work position. When the apartment reports a current worker for it, the
 * worker's agent card and manage item are shown; otherwise the card is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIClerkWorkPosition : MonoBehaviour
{
    public UIAgentInfo _agent;
    public Text _workText;

    public void Show(ApartmentData.WorkType work)
    {
        _workText.text = StaticData.GetWorkNameStr(work);
        int workerId = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetCurrentWorker(work);
        // A worker id of zero or below means the position is empty.
        if (workerId > 0)
        {
            _agent.Show(true, workerId);
            _agent.GetComponent<UIClerkManageItem>().Show(workerId);
            Utility.SetActive(_agent.gameObject, true);
        }
        else
        {
            Utility.SetActive(_agent.gameObject, false);
        }
    }
}
