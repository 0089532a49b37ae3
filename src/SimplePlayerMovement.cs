/*
 * Flies this transform from keyboard and mouse input. Each frame, HandleMovement moves it along
 * its own axes, then HandleRotation and HandleMouseLook rebuild its rotation from the stored
 * pitch, yaw and rollAngle. The rotation is rebuilt from these three angles rather than read back,
 * so they are its only rotation state. Awake seeds yaw and roll from the starting rotation, while
 * pitch starts at zero.
 */
using TMPro;
using UnityEngine;

public class SimplePlayerMovement : MonoBehaviour
{
    [Header("Movement Settings")]
    [SerializeField] private float speed = 5f;
    [SerializeField] private float verticalSpeed = 5f;
    [SerializeField] private float rotationSpeed = 100f;
    [SerializeField] private float mouseSensitivity = 2f;
    [SerializeField] private float boostMultiplier = 2f;

    [Header("Camera Settings")]
    [SerializeField] private Transform playerShip;
    [SerializeField] private Transform playerCamera;

    private float yaw = 0.0f;
    private float pitch = 0.0f;
    private float rollAngle = 0.0f;
    private Vector3 mDir;

    [Header("Keybinds")]
    public KeyCode moveForward = KeyCode.W;
    public KeyCode moveBackward = KeyCode.S;
    public KeyCode moveLeft = KeyCode.A;
    public KeyCode moveRight = KeyCode.D;
    public KeyCode moveUp = KeyCode.LeftShift;
    public KeyCode moveDown = KeyCode.LeftControl;
    public KeyCode rollLeft = KeyCode.Q;
    public KeyCode rollRight = KeyCode.E;
    public KeyCode Boost = KeyCode.LeftAlt;

    /// <summary>
    /// Locks and hides the cursor for mouse look.
    /// </summary>
    void Awake()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        // Initialize yaw and rollAngle directly from the transform's rotation
        yaw = transform.eulerAngles.y;
        rollAngle = transform.eulerAngles.z;
    }

    void Update()
    {
        HandleMovement();
        HandleRotation();
        HandleMouseLook();
    }

    private void HandleMovement()
    {
        float moveX = 0f, moveZ = 0f, moveY = 0f;
        float finalSpeed = speed; // Start with base speed

        // Check if Boost key is held
        if (Input.GetKey(Boost))
        {
            finalSpeed *= boostMultiplier; // Apply boost multiplier
        }

        // Later checks win: holding forward and backward together gives -1, and so does holding
        // right and left together.
        if (Input.GetKey(moveForward))
            moveZ = 1f;
        if (Input.GetKey(moveBackward))
            moveZ = -1f;
        if (Input.GetKey(moveRight))
            moveX = 1f;
        if (Input.GetKey(moveLeft))
            moveX = -1f;

        if (Input.GetKey(moveUp))
            moveY = 1f;
        if (Input.GetKey(moveDown))
            moveY = -1f;

        // Normalizing keeps diagonal speed equal to straight speed. For example, forward plus
        // right plus up at speed 5 still moves 5 units per second, or 10 while boosting with a
        // multiplier of 2. With no key held, the zero vector stays zero.
        Vector3 moveDirection = (transform.forward * moveZ) + (transform.right * moveX) + (transform.up * moveY);
        mDir = moveDirection.normalized * finalSpeed * Time.deltaTime; // Apply boosted speed

        transform.Translate(mDir, Space.World);
    }

    private void HandleRotation()
    {
        float rollDirection = 0f;

        // Roll left wins if both roll keys are held. The angle changes by rotationSpeed degrees
        // per second.
        if (Input.GetKey(rollLeft))
            rollDirection = 1f;
        else if (Input.GetKey(rollRight))
            rollDirection = -1f;

        if (rollDirection != 0)
        {
            rollAngle += rollDirection * rotationSpeed * Time.deltaTime;
        }

        // Apply the rotation
        transform.rotation = Quaternion.Euler(pitch, yaw, rollAngle);
    }

    private void HandleMouseLook()
    {
        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity;

        yaw += mouseX;
        // Moving the mouse up lowers pitch, which tilts the nose up because a positive Euler x
        // pitches it down.
        pitch -= mouseY;

        // Clamp pitch for gimbal lock prevention
        pitch = Mathf.Clamp(pitch, -45f, 45f);

        // Apply mouse look updates to the rotation
        transform.rotation = Quaternion.Euler(pitch, yaw, rollAngle);
    }
}
