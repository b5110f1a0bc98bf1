/*
 * Sets the cursor to a software-rendered texture with the given hotspot on every frame.
 */
using UnityEngine;

public class CustomPointer : MonoBehaviour
{
    public Texture2D cursorTexture;
    private CursorMode cursorMode;
    public Vector2 hotSpot;
    void Start()
    {
        cursorMode = CursorMode.ForceSoftware;
    }

    void Update()
    {
        Cursor.SetCursor(cursorTexture, hotSpot, cursorMode);
    }
}
