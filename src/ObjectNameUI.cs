/*
 * Keeps a text label on screen at a fixed pixel offset from a world object. It scales the offset
 * by how much the object has grown and by camera zoom, and clears and hides itself once the target
 * is gone. SetTarget records the starting size that the offset is scaled against.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectNameUI : MonoBehaviour
{
    public Transform target;
    Camera mainCamera;
    Vector3 wantedPos;
    float firstTargetSize;
    Vector3 upVector = new Vector3(0f, -80f, 0f);
    float firstCamSize = 5f;

    private void Awake()
    {
        mainCamera = Camera.main;
    }

    private void LateUpdate()
    {
        if (target == null)
        {
            ResetName();
            return;
        }
        wantedPos = mainCamera.WorldToScreenPoint(target.position);
        // The offset is -80 px times (scale ratio × 0.5 + 0.5) times (5 / camera size). A target
        // at twice its first size with camera size 5 gives -120, and at camera size 3 it gives
        // -200.
        transform.position = wantedPos + upVector * ((target.localScale.x / firstTargetSize) * 0.5f + 0.5f) * (firstCamSize / mainCamera.orthographicSize);        
    }
    public void SetTarget(Transform _target)
    {
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }
        target = _target;
        // Stored as the baseline for the scale ratio, so it must be set before the target grows.
        firstTargetSize = target.localScale.y;
        wantedPos = mainCamera.WorldToScreenPoint(target.position);
        transform.position = wantedPos + upVector;
    }
    public void SetName(string _name)
    {
        GetComponent<Text>().text = _name;
    }
    public void ResetName()
    {
        GetComponent<Text>().text = string.Empty;
        gameObject.SetActive(false);
    }
}
