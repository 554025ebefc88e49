using UnityEngine;

/// <summary>
/// The player's controller, beside its CharacterMotor. While climbing, the motor is switched off so
/// that it neither walks nor falls, and the Vertical axis moves the player up and down.
/// </summary>
public class PlayerControl:MonoBehaviour
{
    public float climbSpeed = 3f;
    private CharacterMotor charMot;
    private bool climbing;

    void Start()
    {
        charMot = GetComponent<CharacterMotor>();
    }

    public void ToggleClimbing()
    {
        climbing = !climbing;
        charMot.enabled = !climbing;
    }

    void Update()
    {
        if (climbing)
        {
            transform.position += Vector3.up * Input.GetAxis("Vertical") * climbSpeed * Time.deltaTime;
        }
    }
}
