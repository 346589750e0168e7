/*
 * Once the dialog is done, hides _cover and advances as soon as GetCurrentWorker for _work returns
 * more than zero.
 */
using UnityEngine;

public class UITutorialDataClerk : UITutorialData
{
    public ApartmentData.WorkType _work;
    public GameObject _cover;

    private void Update()
    {
        if(_cover.activeSelf && _dialogDone)
        {
            _cover.SetActive(false);
        }
        if (_dialogDone && GameManager.Instance.game.Apartment.GetCurrentWorker(_work) > 0)
        {
            NextTutorial();
        }
    }
}
