// Stand-in for NGUI's UIFont (NGUI is not available here): a font asset that labels reference; no glyphs are kept.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
