using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns pointer presses on the shoot area into aim and fire events. A press raises onReady. The
/// matching release or exit raises exactly one of onShoot or onExit, because isPressed is cleared
/// before either fires.
/// </summary>
public class UIShootButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public Action onReady;
    public Action onShoot;
    public Action onExit;
    private Rect rect;
    private bool isPressed;

    /// <summary>
    /// Builds a world-space rectangle 9 units tall centred on this object's height. Its left edge
    /// is the screen's left edge, and its width is twice the world x of the screen's right edge.
    /// </summary>
    private void Start()
    {
        var min = new Vector2(Camera.main.ScreenToWorldPoint(Vector2.zero).x, transform.position.y - 4.5f);
        var size = new Vector2(Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0)).x * 2f, 9f);
        rect = new Rect(min, size);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressed = true;
        if (onReady != null)
        {
            onReady();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (isPressed == false)
        {
            return;
        }
        isPressed = false;

        // Leaving the button while still inside that band still fires; leaving the band cancels
        // through onExit.
        if (rect.Contains(Camera.main.ScreenToWorldPoint(Input.mousePosition)))
        {
            if (onShoot != null)
            {
                onShoot();
            }
        }
        else
        {
            if (onExit != null)
            {
                onExit();
            }
        }
    }

    /// <summary>
    /// Fires on release unless an exit already fired or cancelled.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (isPressed == false)
        {
            return;
        }
        isPressed = false;

        if (onShoot != null)
        {
            onShoot();
        }
    }
}
