/*
 * Writes a log line each time this component is enabled or disabled.
 */
using UnityEngine;

public class TestEnable : MonoBehaviour
{
    void OnEnable()
    {
        Debug.Log("OnEnable");
    }

    private void OnDisable()
    {
        Debug.Log("OnDisable");
    }
}
