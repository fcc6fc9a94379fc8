// Stand-in for the axis choice of this project's modified NGUI (UIDraggableCamera.IsOutOfBounds); NGUI is not available here.
public enum ConstraintAxis
{
	X,
	Y,
	ALL,
}
