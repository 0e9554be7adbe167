// A stand-in for the NGUI UI kit, not its code: only the members that the game's scripts call.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
    }

    // The OnClick message that a click sends to the object.
    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }
}

public static class UISlider
{
    // The throttle slider's value.
    public static float values;
}

public static class UICamera
{
    public static Vector2 lastTouchPosition;
}
