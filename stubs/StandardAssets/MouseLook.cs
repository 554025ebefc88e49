// Stand-in for Unity's Standard Asset MouseLook: while enabled, turns its transform with the mouse.
using UnityEngine;

public class MouseLook : MonoBehaviour
{
    public enum RotationAxes { MouseX, MouseY }

    public RotationAxes axes = RotationAxes.MouseX;
    public float sensitivity = 15f;
    public float minimumY = -60f;
    public float maximumY = 60f;

    /// <summary>The pitch in degrees, kept by the MouseY instance; up is positive.</summary>
    public float rotationY;

    void Update()
    {
        if (axes == RotationAxes.MouseX)
        {
            // Turns the body about its up axis.
            transform.Rotate(new Vector3(0, Input.GetAxis("Mouse X") * sensitivity, 0));
        }
        else
        {
            rotationY = Mathf.Clamp(rotationY + Input.GetAxis("Mouse Y") * sensitivity, minimumY, maximumY);
            transform.localRotation = Quaternion.Euler(-rotationY, 0, 0);
        }
    }
}
