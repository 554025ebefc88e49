// Stand-in for Unity's Standard Asset CharacterMotor: walks its object with Horizontal and Vertical,
// jumps on Jump from the ground and falls under gravity.
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
    public bool canControl = true;
    public float speed = 6f;
    public float jumpSpeed = 5f;
    public float gravity = 9.81f;
    /// <summary>The height of the body, whose middle is the object's position.</summary>
    public float height = 2f;

    /// <summary>True while a ray finds ground just below the body.</summary>
    public bool grounded;
    private float verticalSpeed;

    void Update()
    {
        RaycastHit hit;
        bool ground = Physics.Raycast(new Ray(transform.position, Vector3.down), out hit, height / 2 + 0.05f);
        grounded = ground && verticalSpeed <= 0;

        if (grounded)
        {
            transform.position = new Vector3(transform.position.x, hit.point.y + height / 2, transform.position.z);
            verticalSpeed = 0;
            if (canControl && Input.GetButtonDown("Jump"))
            {
                verticalSpeed = jumpSpeed;
            }
        }
        else
        {
            verticalSpeed -= gravity * Time.deltaTime;
        }

        Vector3 walk = Vector3.zero;
        if (canControl)
        {
            walk = (transform.right * Input.GetAxis("Horizontal") + transform.forward * Input.GetAxis("Vertical")) * speed;
        }
        transform.position += (walk + Vector3.up * verticalSpeed) * Time.deltaTime;
    }
}
