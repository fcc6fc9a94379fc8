/*
 * Makes the children of this object behave as an endless looping row viewed through a
 * UIDraggableCamera. Each frame, calcRadius measures the row. Any child farther from the camera
 * than maxBorder then jumps one whole row length (maxRadius) forward or back toward the camera.
 * With moveInPlace set, the camera and all children are shifted back together toward the camera's
 * start position, ending at most half a row length from it, and the view does not change.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndLessList : MonoBehaviour
{
    public UIDraggableCamera draggableCamera;
    public bool ignoreInActive = false;

    Vector3 cameraInitPosition;
    public Vector3 center;
    public bool moveInPlace = true;
    public Vector3 maxRadius = Vector3.zero;
    public Vector3 maxBorder = Vector3.zero;
    public int visibleItem = 1;

	// Use this for initialization
	void Start () 
    {
        calcRadius();
        cameraInitPosition = draggableCamera.transform.position;
	}


    /// <summary>
    /// Derives the sizes from the child farthest from the centroid: maxBorder is twice that offset,
    /// and maxRadius is the doubled offset scaled by n/(n-1).
    /// </summary>
    void calcRadius_old()
    {
        maxRadius = Vector3.zero;
        maxBorder = Vector3.zero;
        List<Transform> allChildren = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (ignoreInActive && !child.gameObject.activeSelf)
                continue;

            allChildren.Add(child);
        }

        center = Vector3.zero;
        foreach (Transform child in allChildren)
        {
            center += child.position;
        }
        center /= allChildren.Count;

        foreach (var child in allChildren)
        {
            Vector3 dist = child.position - center;
            if (dist.magnitude > maxRadius.magnitude)
                maxRadius = dist;

        }
        maxBorder = maxRadius * 2;
        maxRadius *= 2 * allChildren.Count;
        maxRadius /= (allChildren.Count - 1);
    }

    void calcRadius()
    {
        // With no children, the previous sizes are kept.
        if(transform.childCount==0)
            return;
        maxRadius = Vector3.zero;
        maxBorder = Vector3.zero;
        List<Transform> allChildren = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (ignoreInActive && !child.gameObject.activeSelf)
                continue;

            allChildren.Add(child);
        }

        center = Vector3.zero;
        foreach (Transform child in allChildren)
        {
            center += child.position;
        }
        center /= allChildren.Count;


        // These sentinels let the first child set both corners of the bounding box.
        Vector3 maxPos = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        Vector3 minPos = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        for (int i = 0; i < allChildren.Count; i++)
        {
            Transform child = allChildren[i];
            if(child==null)
            {
                return;
            }
            
            if (child.position.x > maxPos.x)
                maxPos.x = child.position.x;
            if (child.position.y > maxPos.y)
                maxPos.y = child.position.y;
            if (child.position.z > maxPos.z)
                maxPos.z = child.position.z;

            if (child.position.x < minPos.x)
                minPos.x = child.position.x;
            if (child.position.y < minPos.y)
                minPos.y = child.position.y;
            if (child.position.z < minPos.z)
                minPos.z = child.position.z;
        }


        // Example with five children 2 units apart on x and visibleItem 1: the extent is (8,0,0)
        // and the spacing (2,0,0), giving maxBorder (8,0,0) and maxRadius (10,0,0), which is one
        // full cycle of the row. Mathf.Max keeps a single child from dividing by zero.
        Vector3 lengthPos = maxPos - minPos;
        Vector3 lengthPer = (lengthPos) / Mathf.Max(allChildren.Count - 1, 1);

        maxBorder = lengthPer * (allChildren.Count - visibleItem);
        maxRadius = lengthPer * allChildren.Count;
    }
	// Update is called once per frame
	void Update ()
    {
        // The sizes are recomputed every frame, so children that are added, removed or toggled
        // take effect at once.
        calcRadius();
        Vector3 cameraPos = draggableCamera.transform.position;

        float border = maxBorder.magnitude;
        foreach (Transform child in transform)
        {
            if (ignoreInActive && !child.gameObject.activeSelf)
                continue;
            float camDist = Vector3.Distance(child.position, cameraPos);
            if (camDist > border)
            {

                Vector3 nextItemUp = child.position + maxRadius;
                Vector3 nextItemDown = child.position - maxRadius;

                float distUp = Vector3.Distance(nextItemUp, cameraPos);
                float distDown = Vector3.Distance(nextItemDown, cameraPos);

                // The jump goes toward whichever side is nearer the camera, and happens only if it
                // brings the child closer. A moved child is therefore not sent back on the next
                // frame.
                if (distUp < distDown)
                {
                    if (camDist > distUp)
                        child.position = nextItemUp;

                }
                else
                {
                    if (camDist > distDown)
                        child.position = nextItemDown;
                }
            }

        }
        if (moveInPlace)
        {
            float radiusLength =   maxRadius.magnitude/2;
            // The camera moves in steps of half a row length. With maxRadius 10 and the camera 12
            // units from its start, two steps of 5 leave it 2 away and the loop ends. Each step
            // moves the camera and the included children by the same vector, so what the camera
            // sees is unchanged.
            while(Vector3.Distance(draggableCamera.transform.position, cameraInitPosition) > radiusLength)
            {
                Vector3 camMoveForce = (Vector3.MoveTowards(draggableCamera.transform.position, cameraInitPosition, radiusLength) - draggableCamera.transform.position);
                // A zero maxRadius gives zero-length steps, and without this check the while loop
                // would never end.
                if(camMoveForce.magnitude ==0)
                {
                    Debug.LogError("zero length");
                    break;
                }
                draggableCamera.transform.position += camMoveForce;
                foreach (Transform child in transform)
                {
                    if (ignoreInActive && !child.gameObject.activeSelf)
                        continue;
                    child.position += camMoveForce;
                }
            }
        }

	}

    /// <summary>
    /// Editor gizmos: the camera and its start position are white spheres, the centroid is yellow,
    /// maxRadius is a green line and maxBorder a slightly raised blue line.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Vector3 cameraPos = draggableCamera.transform.position;

        Gizmos.color = Color.white; Gizmos.DrawSphere(cameraPos, 0.1f);
        Gizmos.color = Color.white; Gizmos.DrawSphere(cameraInitPosition, 0.1f);
        Gizmos.color = Color.yellow; Gizmos.DrawSphere(center, 0.1f);
        Gizmos.color = Color.green; Gizmos.DrawLine(center, center + maxRadius);
        Gizmos.color = Color.blue; Gizmos.DrawLine(center + Vector3.up * 0.1f, center + Vector3.up * 0.1f + maxBorder);
    }
}
