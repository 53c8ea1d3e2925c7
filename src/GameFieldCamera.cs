/*
 * Sets the orthographic size when the camera is enabled, so the visible width stays 2 × targetSize
 * / targetAspect on any screen shape.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class GameFieldCamera: MonoBehaviour
{
    [SerializeField] 
    private float targetSize;
    [SerializeField] 
    private float targetAspect;
    
    private Camera targetCamera;
    

    private void Awake()
    {
        targetCamera = GetComponent<Camera>();
    }

    private void OnEnable()
    {
        FitCamera();
    }

    private void FitCamera()
    {
        var heightPerWidth = (float)Screen.height / Screen.width;
        // For example, targetSize 5 and aspect 0.5625 on a 1080×1920 screen give 5 × 1.778 /
        // 0.5625 ≈ 15.8.
        targetCamera.orthographicSize = targetSize * heightPerWidth / targetAspect;
    }
}
