/*
 * When clicked, moves the selection of the grid named "arenaGrid" one child to the left or right.
 * At either end, where the clamped index lands on the current child, it shifts the grid's position
 * by boarderShift instead of changing the selection. The grid is looked up once in Start, so it
 * must exist by then.
 */
using UnityEngine;

public class telvabex_arena_nextButton : MonoBehaviour
{
    public enum NextType
    {
        Left,
        Right
    }

    public telvabex_arena_nextButton.NextType type;

    public float boarderShift;

    private GameObject arenaGrids;

    private Vector3 temp;

    private void Start()
    {
        this.arenaGrids = GameObject.Find("arenaGrid");
    }

    private void Update()
    {
    }

    private void OnClick()
    {
        if (this.arenaGrids)
        {
            UIGridSelected grid = this.arenaGrids.GetComponent<UIGridSelected>();
            if (grid)
            {
                GameObject selected = grid.Selected;
                for (int i = 0; i < this.arenaGrids.transform.childCount; i++)
                {
                    if (this.arenaGrids.transform.GetChild(i).gameObject == selected)
                    {
                        if (this.type == telvabex_arena_nextButton.NextType.Right)
                        {
                            // Example with 5 children: when child 4 is selected, Mathf.Min(5, 4)
                            // gives 4, the same child, so the else branch moves the grid left by
                            // boarderShift.
                            int nextIndex = Mathf.Min(i + 1, this.arenaGrids.transform.childCount - 1);
                            GameObject next = this.arenaGrids.transform.GetChild(nextIndex).gameObject;
                            if (next != grid.Selected)
                            {
                                grid.Selected = next;
                            }
                            else
                            {
                                this.temp = this.arenaGrids.transform.position;
                                this.temp.x = this.temp.x - this.boarderShift;
                                this.arenaGrids.transform.position = this.temp;
                            }
                        }
                        else
                        {
                            // At index 0, Mathf.Max(-1, 0) gives 0, the current child, so the grid
                            // moves right instead.
                            GameObject previous = this.arenaGrids.transform.GetChild(Mathf.Max(i - 1, 0)).gameObject;
                            if (previous != grid.Selected)
                            {
                                grid.Selected = previous;
                            }
                            else
                            {
                                this.temp = this.arenaGrids.transform.position;
                                this.temp.x = this.temp.x + this.boarderShift;
                                this.arenaGrids.transform.position = this.temp;
                            }
                        }
                    }
                }
            }
        }
    }
}
