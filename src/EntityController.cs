/*
 * Grid-stepping mover: MoveForward and Turn only change the target position and rotation, and
 * Update eases the transform toward them each frame while rolling the entityBox child. MoveForward
 * refuses a step, returning false, when a raycast finds something within 1 unit ahead or finds no
 * ground within 1 unit below the next cell. ElevatorNotification shifts the target height so an
 * elevator trip is not undone by MoveTowards.
 */
using UnityEngine;

public class EntityController : MonoBehaviour {

    public GameObject entityBox;

    // Motion
    Vector3 desiredPosition;
    float entitySpeed = 1.5f;

    // Rotate Arrow 
    float entityRotationSpeed = 150f;
    Quaternion desiredRotation;

    // Rotate Box
    float entityBoxRotationSpeed = 1600f;
    Quaternion desiredBoxRotation;
    bool doBoxRotation;

    // Object stands next to target
    bool isObjectInFront;
    bool isObjectInBack;

    // Use this for initialization
    void Start()
    {
        desiredPosition = transform.position;
        desiredRotation = transform.rotation;

        desiredBoxRotation = transform.rotation;
    }

    void CheckObjectInFront()
    {
        // Front is local +x; a 1-unit ray catches an obstacle in the next cell.
        Vector3 frontDirection = transform.TransformDirection(Vector3.right);
        isObjectInFront = Physics.Raycast(transform.position, frontDirection, 1.0f);
        if (!isObjectInFront)
        {
            Vector3 downDirection = transform.TransformDirection(Vector3.down);
            Vector3 forwardV = Vector3.zero;
            forwardV.x += 1;
            // The probe point is one unit ahead by desiredRotation, so a turn still easing in
            // counts as done; no floor under it counts as blocked.
            forwardV = desiredRotation * forwardV;

            isObjectInFront = !Physics.Raycast(transform.position + forwardV, downDirection, 1f);
        }
    }

    void CheckObjectInBack()
    {
        Vector3 backDirection = transform.TransformDirection(Vector3.left);
        isObjectInBack = Physics.Raycast(transform.position, backDirection, 1.0f);
        if (!isObjectInBack)
        {
            Vector3 downDirection = transform.TransformDirection(Vector3.down);
            Vector3 forwardV = Vector3.zero;
            forwardV.x -= 1;
            forwardV = desiredRotation * forwardV;

            isObjectInBack = !Physics.Raycast(transform.position + forwardV, downDirection, 1f);
        }
    }

    // Update is called once per frame
    void Update()
    {

        transform.position = Vector3.MoveTowards(transform.position, desiredPosition, Time.deltaTime * entitySpeed);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, desiredRotation, Time.deltaTime * entityRotationSpeed);
        entityBox.transform.rotation = Quaternion.RotateTowards(entityBox.transform.rotation, desiredBoxRotation, Time.deltaTime * entityRotationSpeed);

        if (doBoxRotation)
        {
            // Within 1 degree the box's world rotation is reset to identity, along with its
            // target, so each roll starts fresh instead of compounding.
            if (Quaternion.Angle(desiredBoxRotation, entityBox.transform.rotation) < 1.0f)
            {
                entityBox.transform.rotation = Quaternion.identity;
                desiredBoxRotation = entityBox.transform.rotation;

                doBoxRotation = false;
            }

        }
    }

    public bool MoveForward(bool reverse)
    {
        if(reverse)
        {
            CheckObjectInBack();
            if (isObjectInBack)
            {
                return false;
            }
        }
        else 
        {
            CheckObjectInFront();
            if (isObjectInFront)
            {
                return false;
            }
        }

        Vector3 forwardV = Vector3.zero;
        if (!reverse)
            forwardV.x += 1;
        else
            forwardV.x -= 1;

        // Forward rolls the box -90 degrees and reverse +90, about the z axis turned by
        // desiredRotation, so the roll matches the direction of travel.
        if (forwardV.x >= 0.9f)
        {
            desiredBoxRotation *= Quaternion.AngleAxis(-90, desiredRotation * Vector3.forward);
        }

        else if (forwardV.x <= -0.9f)
        {
            desiredBoxRotation *= Quaternion.AngleAxis(90, desiredRotation * Vector3.forward);
        }
        else if (forwardV.z >= 0.9f)
        {
            desiredBoxRotation *= Quaternion.AngleAxis(-90, desiredRotation * Vector3.forward);
        }

        else if (forwardV.z <= -0.9f)
        {
            desiredBoxRotation *= Quaternion.AngleAxis(90, desiredRotation * Vector3.forward);
        }


        // Local step into world space: after one right Turn, (1,0,0) becomes (0,0,-1), so the
        // target moves one unit toward -z.
        forwardV = desiredRotation * forwardV;


        doBoxRotation = true;
        desiredPosition += forwardV;

        return true;
    }

    public void Turn(bool left)
    {
        if (!left)
        {

            // Quarter turns stack on the target; at 150 degrees per second each takes 0.6 s to
            // finish.
            desiredRotation *= Quaternion.Euler(0, 90f, 0f);
        }

        else
        {

            desiredRotation *= Quaternion.Euler(0, -90f, 0f);
        }
    }

    public bool ElevatorNotification(float height)
    {
        print("Get ElevatorNotification");
        // Raising the target by the elevator's height lets MoveTowards carry the entity along at
        // 1.5 units per second; always returns true.
        desiredPosition.y += height;
        return true;
    }

}
