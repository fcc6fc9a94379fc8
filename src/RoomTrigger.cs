using UnityEngine;

/// <summary>
/// A trigger volume of a mystery room: tells its room when a car's body enters or leaves it.
/// </summary>
public class RoomTrigger : MonoBehaviour
{
    public MysteryRoom room;

    void OnTriggerEnter(Collider other)
    {
        if (room != null)
            room.CarEnteredRoom(this, other.transform.root.gameObject);
    }

    void OnTriggerExit(Collider other)
    {
        if (room != null)
            room.CarExitedRoom(this, other.transform.root.gameObject);
    }
}
