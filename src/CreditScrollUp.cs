/*
 * Scrolls this object up at speed units per second each frame and uses the UIDraggableCamera on
 * the same object to test and restore its bounds; Start presses that camera and turns its own
 * constraining off.
 */
using UnityEngine;

public class CreditScrollUp : MonoBehaviour {

    public float speed;
    private Vector3 position = Vector3.zero;
    private UIDraggableCamera draggable;

	void Start () {
        draggable = gameObject.GetComponent<UIDraggableCamera>();
        draggable.Press(true);
        draggable.constrainToBounds = false;
    }
	
	void Update () {
        position = transform.localPosition;
        position.y += Time.deltaTime * speed;
        transform.localPosition = position;
        // When fully out of bounds, the view is pushed 1000 units further up and one constrained
        // ConstrainToBounds call pulls it back, after which the original x is restored.
        if (draggable.IsOutOfBounds(ConstraintAxis.ALL, false))
        {
            float oldX = position.x;
            position.y += 1000;
            transform.localPosition = position;
            draggable.constrainToBounds = true;
            draggable.ConstrainToBounds(true);
            draggable.constrainToBounds = false;
            position = transform.localPosition;
            position.x = oldX;
            transform.localPosition = position;
        }
        else if (draggable.IsOutOfBounds(ConstraintAxis.ALL, true))
        {
            draggable.constrainToBounds = true;
        }
        else
            draggable.constrainToBounds = false;
    }
}
