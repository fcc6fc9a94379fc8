/*
 * Switches between two sets of geometry, top and bottom, depending on whether the player's car is
 * inside any room trigger. Start records which renderers were enabled, and CarEnteredRoom and
 * CarExitedRoom maintain the list of occupied rooms. checkRooms then shows the bottom set while
 * any room is occupied and the top set otherwise. Renderers that started disabled are never
 * toggled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MysteryRoom : MonoBehaviour {

    public Transform top;
    public Transform bottom;
    /// <summary>
    /// Maps each renderer under top to its enabled state at Start; a false value means the renderer
    /// is left alone.
    /// </summary>
    public Dictionary<MeshRenderer, bool> topRenderers = new Dictionary<MeshRenderer, bool>();
    public Dictionary<MeshRenderer, bool> bottomRenderers = new Dictionary<MeshRenderer, bool>();

	// Use this for initialization
    private List<RoomTrigger> activeRooms = new List<RoomTrigger>();
	void Start () {
        MeshRenderer[] topMeshes = top.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer m in topMeshes)
        {
            topRenderers.Add(m, m.enabled);
        }
        MeshRenderer[] bottomMeshes = bottom.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer m in bottomMeshes)
        {
            bottomRenderers.Add(m, m.enabled);
        }
        // Applies the initial state, with no rooms occupied, so the top set is shown.
        this.checkRooms();
	}

    /// <summary>
    /// The only yield is the final yield break, so StartCoroutine runs all of this immediately.
    /// </summary>
    IEnumerator enableTop()
    {
        if (topRenderers.Count > 0)
        {
            foreach (KeyValuePair<MeshRenderer, bool> kv in topRenderers)
            {
                if (kv.Value)
                {
                    if (kv.Key.enabled == false)
                        kv.Key.enabled = true;
                }
            }
        }
        if (bottomRenderers.Count > 0)
        {
            foreach (KeyValuePair<MeshRenderer, bool> kv in bottomRenderers)
            {
                if (kv.Value)
                {
                    if (kv.Key.enabled == true)
                        kv.Key.enabled = false;
                }
            }
        }
        yield break;
    }
    IEnumerator enableBottom()
    {
        if (topRenderers.Count > 0)
        {
            foreach (KeyValuePair<MeshRenderer, bool> kv in topRenderers)
            {
                if (kv.Value)
                {
                    if (kv.Key.enabled == true)
                        kv.Key.enabled = false;
                }
            }
        }
        if (bottomRenderers.Count > 0)
        {
            foreach (KeyValuePair<MeshRenderer, bool> kv in bottomRenderers)
            {
                if (kv.Value)
                {
                    if (kv.Key.enabled == false)
                        kv.Key.enabled = true;
                }
            }
        }
        yield break;
    }

    public void CarEnteredRoom(RoomTrigger room,GameObject car)
    {
        // Objects other than the player's car are ignored.
        if (car != RelayGUIInput.instance.CarObject)
            return;
        // Skipping duplicates keeps each room in the list once, so a single exit clears it.
        if (activeRooms.Contains(room))
            return;
        activeRooms.Add(room);
        this.checkRooms();
    }
    public void CarExitedRoom(RoomTrigger room, GameObject car)
    {
        if (car != RelayGUIInput.instance.CarObject)
            return;
        if (!activeRooms.Contains(room))
            return;
        activeRooms.Remove(room);
        this.checkRooms();
    }
    private void checkRooms()
    {
        // Stops any earlier switch before starting the new one.
        this.StopAllCoroutines();
        if (activeRooms.Count > 0)
        {
            this.StartCoroutine(this.enableBottom());
        }
        else
        {
            this.StartCoroutine(this.enableTop());
        }
    }
}
