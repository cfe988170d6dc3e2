/*
 * Follows a target from behind at a set distance, taking on the target's rotation. When mouse is
 * set, dragging with the left button orbits the view and doubles the easing speed. Update computes
 * the goal pose and FixedUpdate eases toward it. While timeScale is 0, Update calls FixedUpdate
 * itself so the camera keeps moving during a pause.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public float distance;
    public float posStrength = 5;
    public float rotStrength = 5;
    public bool mouse;

    private float sMult = 1;
    private Vector3 position;
    private Quaternion rotate;

    Vector3 initClick;
    int wait;

    void Start()
    {
        
    }

    void Update()
    {
        sMult = 1;

        rotate = target.rotation;
        if(mouse)
        {

            if (Input.GetMouseButtonDown(0))
            {
                initClick = Input.mousePosition;
                initClick.z = 0;
            }
            if (Input.GetMouseButton(0))
            {
                Vector3 newClick = Input.mousePosition;
                newClick.z = 0;
                Vector3 dir = newClick - initClick;
                // Vertical drag turns into pitch and horizontal drag into yaw, at 0.2 degrees per
                // pixel from the click point.
                dir = new Vector3(dir.y, -dir.x, 0);

                sMult = 2;
                rotate = Quaternion.Euler(rotate.eulerAngles - dir * .2f);
            }
        }

        position = target.position - (rotate * Vector3.forward - target.up * .2f - Vector3.up * .1f).normalized * distance;

        if(Time.timeScale == 0)
        {
            FixedUpdate();
        }
    }

    private void FixedUpdate()
    {
        // The first 10 calls are skipped before any easing starts.
        if(wait++ < 10)
        {
            return;
        }

        transform.position = Vector3.Lerp(transform.position, position, Time.unscaledDeltaTime * posStrength * sMult);
        transform.rotation = Quaternion.Lerp(transform.rotation, rotate, Mathf.Max(Time.deltaTime + .001f,.1f) * rotStrength * sMult);
    }


}
