using UnityEngine;

/// <summary>
/// Keeps the camera on the level's CameraTarget: reset puts it there at once, and it follows the
/// target every frame after.
/// </summary>
public class ChaseCamera : MonoBehaviour
{
    public Transform target;

    public void reset()
    {
        if (!target)
        {
            GameObject go = GameObject.Find("CameraTarget");
            target = go ? go.transform : null;
        }
        if (!target)
            return;

        transform.position = target.position;
        transform.rotation = target.rotation;
    }

    void LateUpdate()
    {
        if (!target)
            return;

        transform.position = Vector3.Lerp(transform.position, target.position, 5 * Time.deltaTime);
        transform.rotation = target.rotation;
    }
}
