// Stand-in for NGUI's UIImageButton (NGUI is not available here): the button's sprite swapping has nothing to draw here, so the component only marks a button.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
}
