/*
 * Hides this garbage object when a clerk assigned to Maintain work enters its trigger; other
 * colliders are ignored.
 */
using UnityEngine;

/// <summary>
/// 垃圾，维护员工经过时清除
/// </summary>
public class ApartmentGarbage : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        var clr = other.GetComponent<AgentRender>();
        if (null != clr && clr._data.agentType == AgentData.AgentType.Clerk && (clr._data as AgentClerkData)._work == ApartmentData.WorkType.Maintain)
            gameObject.SetActive(false);
    }
}
