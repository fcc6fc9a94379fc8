/*
 * Scrolls a virtual list by sliding its own transform vertically. Each full cell of travel becomes
 * a one-row step of the first visible index, which is sent to UpdateItemsTarget as an UpdateItems
 * message. DoFilling resets count and replays a zero drag to re-clamp and refresh.
 */
using UnityEngine;
#pragma warning disable 0109
public class BetterList : MonoBehaviour
{
    public int index;
    public UnityEngine.GameObject UpdateItemsTarget;
    public int count = 100;
    public int rowsCount = 5;
    public Vector2 uiScale = Vector2.one;
    public Vector2 cellSize;
    public void DoFilling(int totalItems)
    {
        count = totalItems;
        Drag(Vector2.zero);
    }
    public void Drag(Vector2 delta)
    {
        Vector2 finalDelta = Vector2.Scale(delta, uiScale);
        float localy = transform.localPosition.y + finalDelta.y;
        if (count > rowsCount)
        {
            // A zero cell size (a list added at runtime) moves no row: the loop would never end.
            while (cellSize.y > 0 && Mathf.Abs(localy) > cellSize.y)
            {
                // With cellSize.y 50 and localy 120, index rises by 2 and localy ends at 20.
                index += localy > 0 ? 1 : -1;
                localy = Mathf.MoveTowards(localy,  0, cellSize.y);
            }
            
            
            // The index stays within 0 to count - rowsCount, and the two checks below stop the
            // offset from pulling past the first or last row.
            index = Mathf.Clamp(index, 0, count - rowsCount);
            
            if (index == 0)
            {
                localy = Mathf.Max(localy, 0);
            }
            if (index >= count - rowsCount)
            {
                localy = Mathf.Min(localy, 0);
            }
        }
        else
        {
            index = 0;
            localy = 0;
        }

        transform.localPosition = new Vector3(transform.localPosition.x, localy, transform.localPosition.z);
        UpdateItemsTarget.SendMessage("UpdateItems", index, SendMessageOptions.RequireReceiver);
    }

    public void Scroll(float delta)
    {
    }
}
