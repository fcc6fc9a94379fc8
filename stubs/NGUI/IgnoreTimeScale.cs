// Stand-in for NGUI's IgnoreTimeScale (NGUI is not available here): the base of components that run on real time; its subclasses here use nothing of it.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
}
