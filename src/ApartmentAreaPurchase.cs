/*
 * Moves the purchase collider's centre and the icon together to height size, so the tap area and
 * the icon stay aligned.
 */
using UnityEngine;

public class ApartmentAreaPurchase : MonoBehaviour
{
    public BoxCollider _collider;
    public Transform _icon;

    public void Resize(float size)
    {
        Vector3 center = new Vector3(0.0f, size, 0.0f);
        _collider.center = center;
        _icon.localPosition = center;
    }
}
