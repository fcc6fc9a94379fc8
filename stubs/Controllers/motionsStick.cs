// Stand-in for the motion-controller plugin's motionsStick component (the plugin and its device are not available here): no device sends input, so the component only carries its enabled state.
using UnityEngine;

public class motionsStick : MonoBehaviour
{
}
