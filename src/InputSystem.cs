/*
 * Polls the left mouse button each frame and delivers one shared MouseInput through three events.
 * Important subscribers, when any exist, take the frame exclusively. Otherwise normal subscribers
 * run, and late ones follow unless a normal handler cleared isPropagating. A new MouseInput is
 * built every frame, so a cleared flag never carries over.
 */
using UnityEngine;

public class InputSystem : MonoBehaviour 
{
	public delegate void MouseInputHandler(MouseInput mouseInput);

    public event MouseInputHandler OnMouseInputImportant = delegate (MouseInput a) { };
    public event MouseInputHandler OnMouseInput = delegate (MouseInput a) { };
    public event MouseInputHandler OnMouseInputLate = delegate (MouseInput a) { };

    public bool IsGameInputEnabled { get; set; }

    public static InputSystem Instance
    {
        // Searches by tag on every access rather than caching the component.
        get { return GameObject.FindGameObjectWithTag("GameSystem").GetComponent<InputSystem>(); }
    }

    private void Awake()
    {
        IsGameInputEnabled = true;
    }

    private void Update()
    {
        MouseInput mouseInput = new MouseInput();
        mouseInput.isDown = Input.GetMouseButtonDown(0);
        mouseInput.isHeld = Input.GetMouseButton(0);
        mouseInput.isUp = Input.GetMouseButtonUp(0);
        mouseInput.position = Input.mousePosition;

        // Default behavior with no other subscribers is to pass mouse info
        // to the late subscribers.
        if (OnMouseInputImportant.GetInvocationList().Length > 1)
        {
            OnMouseInputImportant(mouseInput);
        }
        // Default behavior if subscribed to.
        else
        {
            OnMouseInput(mouseInput);

            // Subscribers may stop the propagation by changing value.
            if (mouseInput.isPropagating)
            {
                OnMouseInputLate(mouseInput);
            }
        }
    }
}

public class MouseInput
{
    public bool isDown;
    public bool isHeld;
    public bool isUp;
    public Vector2 position;
    public bool isPropagating = true;
}
