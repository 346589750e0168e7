/*
 * Counts _waitTime down by frame time and advances at zero; nothing restores it.
 */
using UnityEngine;

public class UITutorialDataWait : UITutorialData
{
    public float _waitTime = 1;

    private void Update()
    {
        _waitTime -= Time.deltaTime;
        if (_waitTime <= 0)
        {
            NextTutorial();
        }
    }
}
