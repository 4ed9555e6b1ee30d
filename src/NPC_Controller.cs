/*
 * Drives the EntityController on the same object once per second: try one step forward, and turn
 * left instead when blocked.
 */
using UnityEngine;

public class NPC_Controller : MonoBehaviour {

    EntityController myEntityController;
    private float movementFrequence = 1f;
    private float movementFrequenceTimer;

    // Use this for initialization
    void Start()
    {
        myEntityController = this.gameObject.GetComponent<EntityController>();
    }

    // Update is called once per frame
    void Update()
    {

        // The timer starts at 0, so the first move happens on the first Update.
        movementFrequenceTimer -= Time.deltaTime;
        if (movementFrequenceTimer <= 0 )
        {
            if (!myEntityController.MoveForward(false))
            {
                myEntityController.Turn(true);
            }
            movementFrequenceTimer = movementFrequence;
        }
    }

}
