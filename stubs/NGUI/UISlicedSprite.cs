// Stand-in for NGUI's UISlicedSprite (NGUI is not available here): a nine-sliced UISprite; the slicing has nothing to draw here.
using UnityEngine;

public class UISlicedSprite : UISprite
{
}
