/*
 * Drives a rigidbody platform through a list of movement phases, each moving and rotating it at a
 * fixed rate for a duration and then waiting endDelay, with time counted in fixed steps. After the
 * last phase it wraps to the first and counts a cycle, and reaching lifeCycles removes the
 * rigidbody and this script. An event platform advances only while a ReceiveEvent has unpaused it,
 * and a permanent event turns it into a normal platform.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class MovingPlatform:MonoBehaviour
{
    public List<Movement> movementPhases;
    public float lifeCycles = -1; //<0 = infinite!
    public float initialDelay;

    private Vector3 currSpeed;
    private Vector3 currRotSpeed;
    /// <summary>
    /// Starts at -1 so the first ChangeMovement selects phase 0.
    /// </summary>
    private int currMovement = -1;

    private int currFrames;
    private int elapsedFrames;
    private bool move;

    private int completedCycles;
    private bool paused;
    public bool eventPlatform;

    void Start()
    {
        
        if (eventPlatform)
        {
            paused = true;
        }
        else
        {
            ChangeMovement();
        }
    }

    void FixedUpdate()
    {

        // && binds tighter than ||, so an event platform moves one step per unpause and is paused
        // again right after.
        if (move && !eventPlatform || move && eventPlatform && !paused)
        {
            transform.Rotate(currRotSpeed * Time.fixedDeltaTime);
            transform.Translate(currSpeed * Time.fixedDeltaTime);

            if (eventPlatform)
            {
                paused = true;
            }

        }
        else if (paused)
        {
            // Growing the target along with elapsedFrames freezes the phase timer while paused.
            currFrames++;
        }

        elapsedFrames++;


        if (elapsedFrames >= currFrames)
        {

            if (move)
            {
                Delay();
            }
            else
            {
                ChangeMovement();
            }
        }
    }

    void ChangeMovement()
    {
        move = true;
        currMovement++;
        if (currMovement == movementPhases.Count)
        {
            completedCycles++;
            if (completedCycles == lifeCycles)
            {
                Destroy(rigidbody);
                Destroy(this);
            }

            currMovement = 0;
        }
        elapsedFrames = 0;
        currSpeed = movementPhases[currMovement].speed;
        currRotSpeed = movementPhases[currMovement].rotateSpeed;
        // Steps are whole numbers: a 2 s duration at 0.02 s per step gives 100 steps.
        currFrames = (int)(movementPhases[currMovement].duration / Time.fixedDeltaTime);
    }

    void Delay()
    {
        move = false;
        elapsedFrames = 0;
        currFrames = (int)(movementPhases[currMovement].endDelay / Time.fixedDeltaTime);
        // An endDelay shorter than one step goes straight to the next phase.
        if (currFrames == 0)
        {
            ChangeMovement();
        }
    
    }

    public void ReceiveEvent(bool permaEvent)
    {
        if (eventPlatform)
        {
            paused = false;
            if (permaEvent)
            {
                eventPlatform = false;
            }
        }
    }
    
}

[System.Serializable]
public class Movement
{
    public string name;
    public Vector3 speed;
    public Vector3 rotateSpeed;
    public float duration;
    public float endDelay;
}
