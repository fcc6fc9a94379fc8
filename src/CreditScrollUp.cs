using UnityEngine;

public class CreditScrollUp : MonoBehaviour {

    public float speed;
    private Vector3 temp = Vector3.zero;
    private UIDraggableCamera draggable;

	void Start () {
        draggable = gameObject.GetComponent<UIDraggableCamera>();
        draggable.Press(true);
        draggable.constrainToBounds = false;
    }
	
	void Update () {
        temp = transform.localPosition;
        temp.y += Time.deltaTime * speed;
        transform.localPosition = temp;
        // When the view leaves its bounds, push it 1000 further in y and clamp once with
        // constraining briefly switched on. The old x is put back, so only y is corrected.
        if (draggable.IsOutOfBounds(ConstraintAxis.ALL, false))
        {
            float tempX = temp.x;
            temp.y += 1000;
            transform.localPosition = temp;
            draggable.constrainToBounds = true;
            draggable.ConstrainToBounds(true);
            draggable.constrainToBounds = false;
            temp = transform.localPosition;
            temp.x = tempX;
            transform.localPosition = temp;
        }
        else if (draggable.IsOutOfBounds(ConstraintAxis.ALL, true))
        {
            draggable.constrainToBounds = true;
        }
        else
            draggable.constrainToBounds = false;
    }
}
