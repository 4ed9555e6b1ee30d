/*
 * Moves a platform up or down by numberOfLevels units when something is detected directly above
 * it, then re-arms itself. While a trip is running, Update steps the platform toward
 * desiredPosition; otherwise, while touch activation is armed, it raycasts upward and starts a
 * trip on a hit. StartElevator disarms, sets the target and tells any EntityController or
 * PlayerController above the rider to shift by the same height. On arrival isDown flips and
 * ActivateElevator runs after 5 seconds, retrying every second until nothing is on top.
 */
using UnityEngine;

public class ElevatorBehavior : MonoBehaviour {

    GameObject objectOnTop;
    float elevatorSpeed = 1.5f;
    Vector3 desiredPosition;
    Vector3 desiredPositionObjectOnTop;

    bool elevatorMoving;
    /// <summary>
    /// Armed flag, cleared at the start of each trip and restored from activateOnTouch only once
    /// the platform is empty again.
    /// </summary>
    bool activateOnTouchActive;

    public bool isDown = true;
    public float numberOfLevels = 1;
    public bool activateOnTouch = true;

	void Start ()
    {
        desiredPosition = transform.position;
        activateOnTouchActive = activateOnTouch;
    }

    void Update()
    {
        if (elevatorMoving)
        {
            transform.position = Vector3.MoveTowards(transform.position, desiredPosition, Time.deltaTime * elevatorSpeed);

            if (Vector3.Distance(transform.position, desiredPosition) < 0.01f)
            {
                elevatorMoving = false;
                // Flipping isDown makes the next trip go the other way, so a platform starting
                // down with numberOfLevels 1 rises 1 unit, then descends 1.
                isDown = !isDown;
                Invoke("ActivateElevator", 5f);
            }
        }
        else if ( activateOnTouchActive )
        {
            CheckObjectOnTop();

            if (objectOnTop != null)
            {

                StartElevator();
            }
        }
        

    }

    void CheckObjectOnTop()
    {
        RaycastHit hit;
        // Ray of 0.5 units straight up from the platform's pivot; whatever collider it hits first
        // counts as the rider.
        if (Physics.Raycast(transform.position, Vector3.up, out hit, 0.5f))
        {
            objectOnTop = hit.collider.gameObject;
            Debug.Log("Elevator Hit !!!!");
        }

        else
        {
            objectOnTop = null;
        }
    }

    void StartElevator()
    {
        elevatorMoving = true;
        activateOnTouchActive = false;

        if (isDown)
        {
            // The platform dips 0.1 before the target is taken, and ActivateElevator lifts it 0.1
            // afterwards: from y 0 it goes to -0.1, travels to 0.9, then ends at 1.0.
            Vector3 tmp = transform.position;
            tmp.y += -0.1f; 
            transform.position = tmp;

            desiredPosition = transform.position;
            desiredPosition.y += numberOfLevels;

            // Riders get the signed height so they move their own target in step with the
            // platform.
            EntityController objectOnTopEntityController = objectOnTop.GetComponentInParent<EntityController>();
            PlayerController objectOnTopPlayerController = objectOnTop.GetComponentInParent<PlayerController>();
            if (objectOnTopEntityController != null)
                objectOnTopEntityController.ElevatorNotification(numberOfLevels );
            if (objectOnTopPlayerController != null)
                objectOnTopPlayerController.ElevatorNotification(numberOfLevels );
        }
        else
        {
            Vector3 tmp = transform.position;
            tmp.y += -0.1f;
            transform.position = tmp;

            desiredPosition = transform.position;
            desiredPosition.y -= numberOfLevels;

            EntityController objectOnTopEntityController = objectOnTop.GetComponentInParent<EntityController>();
            PlayerController objectOnTopPlayerController = objectOnTop.GetComponentInParent<PlayerController>();
            if (objectOnTopEntityController != null)
                objectOnTopEntityController.ElevatorNotification(-numberOfLevels );
            if (objectOnTopPlayerController != null)
                objectOnTopPlayerController.ElevatorNotification(-numberOfLevels );
        }

    }

    public void ActivateElevator()
    {
        CheckObjectOnTop();

        if (objectOnTop == null)
        {
            activateOnTouchActive = activateOnTouch;

            Vector3 tmp = transform.position;
            tmp.y += 0.1f;
            transform.position = tmp;
        }
        else
        {
            // Something is still on top, so check again in one second before re-arming.
            Invoke("ActivateElevator", 1f);
        }
    }
}
