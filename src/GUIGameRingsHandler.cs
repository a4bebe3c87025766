/*
 * Lets the player drag a ring across an inclined plane and then fling it with physics. Awake turns
 * on the Camera3D camera, toggles three layers in the main camera's mask and records the ring's
 * starting pose; OnDestroy puts the saved mask back. OnDrag moves the ring from its start by the
 * accumulated drag, releasing the press applies an impulse from the ring's displacement, and
 * setting reset puts the ring back as kinematic.
 */
using UnityEngine;

public class GUIGameRingsHandler : MonoBehaviour
{
    Camera cameraIso;

    public Transform ring;
    public Rigidbody ringRigitbody;

    bool isPressed = false;
    bool isFling = false;
    
    Vector3 mouseStart = Vector3.zero;
    Vector3 mouseEnd = Vector3.zero;
    Vector2 dragDelta = Vector3.zero;

    Vector3 startRingPosition = Vector3.zero;
    Vector3 startRingEulerAngles = Vector3.zero;

    int savedCullingMask = -1;
    public bool reset;

    void Update()
    {
        if (reset)
        {
            reset = false;
            ringRigitbody.isKinematic = true;
            ring.localPosition = startRingPosition;
            ring.localEulerAngles = startRingEulerAngles;
            isFling = false;
        }
    }

	void Awake () 
    {
        GameObject cam = GameObject.Find("Camera3D");

        if (cam != null)
        {
            cameraIso = cam.GetComponent<Camera>();

            if (cameraIso != null)
            {
                cameraIso.enabled = true;
            }
                            
            savedCullingMask = Camera.mainCamera.cullingMask;
            // XOR toggles each layer, so one that is visible becomes hidden here.
            Camera.mainCamera.cullingMask ^= 1 << LayerMask.NameToLayer("Village");
            Camera.mainCamera.cullingMask ^= 1 << LayerMask.NameToLayer("Mansion");
            Camera.mainCamera.cullingMask ^= 1 << LayerMask.NameToLayer("3d");
        }

        startRingPosition = ring.localPosition;
        startRingEulerAngles = ring.localEulerAngles;
	}

    void OnDestroy()
    {
        // If Camera3D was not found, the saved mask is still -1, which turns every layer on.
        Camera.mainCamera.cullingMask = savedCullingMask;

        if (cameraIso != null)
        {
            cameraIso.enabled = false;
        }
    }

    void OnPress(bool pressed)
    {
        Debug.LogWarning("########## Press " + pressed);

        // Once flung, presses are ignored until reset is set.
        if (isFling)
            return;

        if (pressed && !isPressed)
        {
            mouseStart = UICamera.currentCamera.ScreenToWorldPoint(new Vector3(UICamera.currentTouch.pos.x, UICamera.currentTouch.pos.y)) / 0.004166667f;
            isPressed = true;
            dragDelta = Vector2.zero;
        }

        if (isPressed && !pressed)
        {
            mouseEnd = UICamera.currentCamera.ScreenToWorldPoint(new Vector3(UICamera.currentTouch.pos.x, UICamera.currentTouch.pos.y)) / 0.004166667f;
            isPressed = false;

            OnFling();
        }
    }

    void OnFling()
    {
        isFling = true;

        ringRigitbody.isKinematic = false;

        Vector3 c = ring.localPosition - startRingPosition;
        Debug.LogWarning("################### V = "+c+"   ring.localPosition = "+ring.localPosition+"   startRingPosition = "+startRingPosition);
        // Dragging by (0,50) puts the ring about (0, 2.33, 5) from its start, which gives an
        // impulse of about (0, 1.87, 4).
        ringRigitbody.AddForce(c * 0.8f, ForceMode.Impulse);
    }

    void OnDrag(Vector2 delta)
    {
        if (isFling)
            return;

        dragDelta += delta;
        // Drag is scaled by 0.1, and the height rises with depth by tan 25°, about 0.466, keeping
        // the ring on the sloped plane.
        float k = dragDelta.y * 0.1f;
        float i = dragDelta.x * 0.1f;

        Vector3 v = startRingPosition;

        v.x += i;
        v.z += k;
        v.y += k * Mathf.Tan(25 * Mathf.Deg2Rad);

        ring.localPosition = v;
    }
}
