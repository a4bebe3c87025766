/*
 * Renders each camera in renderQueue manually every frame, in array order, skipping unassigned or
 * destroyed entries. The array starts empty, so nothing is rendered until it is filled.
 */
using UnityEngine;

public class CameraRenderQueue : MonoBehaviour
{
    public Camera[] renderQueue;

    public CameraRenderQueue()
    {
        this.renderQueue = new Camera[0];
    }

    private void Update()
    {
        foreach (Camera camera in this.renderQueue)
        {
            if ((Object)camera != (Object)null && (Object)camera != (Object)null)
                camera.Render();
        }
    }
}
