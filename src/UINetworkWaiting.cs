/*
 * Waiting spinner that turns _image clockwise at 180 degrees a second, one full turn every two
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;


public class UINetworkWaiting : UIBaseFullRect {
    public Transform _image;
    protected float _rotateSpeed = 180f;
    private void Update()
    {
        _image.Rotate(0, 0, -_rotateSpeed * Time.deltaTime);
    }
}
