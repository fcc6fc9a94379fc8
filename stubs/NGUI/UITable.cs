// Stand-in for NGUI's UITable (NGUI is not available here): the build only looks the component up; nothing is laid out here.
using UnityEngine;

public class UITable : MonoBehaviour
{
}
