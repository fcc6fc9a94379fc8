// Stand-in for the vehicle package's CarVisuals (the vehicle physics package is not available here): marks a car's root; the build only looks the component up. Nothing is drawn here.
using UnityEngine;

public class CarVisuals : MonoBehaviour
{
}
