// Stand-in for NGUI's UIPanel (NGUI is not available here): the panel that would draw the widgets under it; nothing is drawn here, so it only marks the object.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}
