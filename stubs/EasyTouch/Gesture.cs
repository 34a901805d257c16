// Stand-in for the EasyTouch plug-in's gesture record. The host broadcasts On_TouchStart,
// On_TouchDown and On_TouchUp with it, as the plug-in does.
using UnityEngine;

public class Gesture
{
    public GameObject pickObject;
    public Vector2 deltaPosition;
}
