/*
 * Frames the focus area nearest to cam with four corner objects placed under targetCam, and shows
 * that area's hint label. Each frame Update picks the nearest registered FocusAreaClass and marks
 * only that area visible, and only while it is within maxDistance. It projects the area's Min and
 * Max points to the screen, pads the rectangle by the area's shrinking Size and moves the corners
 * there. FocusAreaClass restarts Size at maxSize whenever an area turns visible, so the frame
 * starts wide and closes in. Corners are created on first use and reused afterwards.
 */
using UnityEngine;

public class DrawFocuseArea : MonoBehaviour
{
    public Camera cam, targetCam;
    public GameObject prefabCorner;
    /// <summary>
    /// In screen terms, the slots hold the bottom-left, top-left, bottom-right and top-right
    /// corners, and they are filled lazily in Update.
    /// </summary>
    GameObject[] corners = new GameObject[4];


    public float maxSize = 100;
    public float minSize = 20;
    public float Speed = 300;
    public float maxDistance = 1;

    public UILabelAnimated[] textHint;
    public Texture conrnerTexture;
	// Use this for initialization
	void Start () 
    {
       
	}
    /// <summary>
    /// Set in Update to the area just framed; inside Update, the local variable of the same name
    /// hides this field.
    /// </summary>
    FocusAreaClass selectedCol;
	void Update () 
    {
        FocusAreaClass selectedCol = null;
        float nearLength = 0;
        // A linear scan finds the area closest to cam; when distances are equal, the earlier list
        // entry wins.
        for (int i = 0; i < FocusAreaClass.FocusAreas.Count; i++)
        {
            FocusAreaClass col = FocusAreaClass.FocusAreas[i];
            float dist = Vector3.Distance(col.transform.position, cam.transform.position);
            if (selectedCol == null||dist< nearLength)
            {
                nearLength = dist;
                selectedCol = col;
            }
        }

        for (int i = 0; i < FocusAreaClass.FocusAreas.Count; i++)
        {
            FocusAreaClass col = FocusAreaClass.FocusAreas[i];
            // Setting Visible to true on an area that was hidden runs its OnEnable, which resets
            // its Size to maxSize.
            col.Visible = (col==selectedCol) && Vector3.Distance(col.transform.position, cam.transform.position) < maxDistance;

            if (col.Visible)
            {
                // WorldToScreenPoint gives pixels with y growing upward. The swaps below make s
                // the lower-left point and e the upper-right point, whichever way Min and Max
                // project.
                Vector2 s = cam.WorldToScreenPoint(col.minObject.position);

                Vector2 e = cam.WorldToScreenPoint(col.maxObject.position);


                if (s.x > e.x)
                { var temp = s.x; s.x = e.x; e.x = temp; }
                if (s.y > e.y)
                { var temp = s.y; s.y = e.y; e.y = temp; }//swap

                // Padding is ten pixels per unit of Size above minSize. For example, Size 28 gives
                // dt 8 and moves each edge out 80 pixels; when Size equals minSize, the corners
                // sit on the projected box.
                var dt = col.Size - minSize;
                float dtX = dt * 10;
                float dtY = 0;
                s.x -= dtX;
                s.y -= dtX;
                e.x += dtX;
                e.y += dtX;

                setHintText(col);

                // Screen points are converted back to world through targetCam, so the corners live
                // in that camera's space even though the area is seen through cam.
                Vector3 c1 = targetCam.ScreenToWorldPoint(new Vector2(s.x + dtY, s.y + dtY));
                GameObject corner1 = null;
                // Each corner is created on first need, parented to targetCam and given the
                // prefab's scale. Corner2 keeps its spawned rotation, while the others are turned
                // 90, 180 and 270 degrees about z.
                if (corners[0] == null)
                {
                    corner1 = corners[0] = Instantiate(prefabCorner) as GameObject;
                    corner1.transform.parent = targetCam.transform;
                    corner1.transform.localRotation  = Quaternion.Euler(new Vector3(0, 0, 90));
                    corner1.transform.localScale = prefabCorner.transform.localScale;
                }
                else
                    corner1 = corners[0];

                corner1.transform.position = c1;

                Vector3 c2 = targetCam.ScreenToWorldPoint(new Vector2(s.x + dtY, e.y + dtY));
                GameObject corner2 = null;
                if (corners[1] == null)
                {
                    corner2 = corners[1] = Instantiate(prefabCorner) as GameObject;
                    corner2.transform.parent = targetCam.transform;
                    corner2.transform.localScale = prefabCorner.transform.localScale;
                }
                else
                    corner2 = corners[1];
                corner2.transform.position = c2;

                Vector3 c3 = targetCam.ScreenToWorldPoint(new Vector2(e.x + dtY, s.y + dtY));
                GameObject corner3 = null;
                if (corners[2] == null)
                {
                    corner3 = corners[2] = Instantiate(prefabCorner) as GameObject;
                    corner3.transform.parent = targetCam.transform;
                    corner3.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                    corner3.transform.localScale = prefabCorner.transform.localScale;
                }
                else
                    corner3 = corners[2];

                corner3.transform.position = c3;

                Vector3 c4 = targetCam.ScreenToWorldPoint(new Vector2(e.x + dtY, e.y + dtY));
                GameObject corner4 = null;
                if (corners[3] == null)
                {
                    corner4 = corners[3] = Instantiate(prefabCorner) as GameObject;
                    corner4.transform.parent = targetCam.transform;
                    corner4.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 270));
                    corner4.transform.localScale = prefabCorner.transform.localScale;
                }
                else
                    corner4 = corners[3];

                corner4.transform.position = c4;

                this.selectedCol = col;
            }
        }

        // With no area within maxDistance, the corners and the hint labels are hidden.
        bool shown = selectedCol != null && selectedCol.Visible;
        foreach (GameObject corner in corners)
            if (corner != null) corner.SetActive(shown);
        if (!shown && textHint != null)
            foreach (UILabelAnimated hint in textHint) hint.gameObject.SetActive(false);
	}

    /// <summary>
    /// Hides every registered area, so that once this component is enabled again the next selected
    /// area turns visible afresh and its frame restarts from full size.
    /// </summary>
    void OnEnable()
    {
        foreach (FocusAreaClass item in FocusAreaClass.FocusAreas)
        {
            item.Visible = false;
        }
    }

    /// <summary>
    /// Turning targetCam off stops the corners and hints from rendering, but Update keeps placing
    /// them.
    /// </summary>
    public void DisableFocus()
    {
        targetCam.enabled = false;
    }

    public void EnableFocus()
    {
        targetCam.enabled = true;
    }


    /// <summary>
    /// show hint of selected focused area
    /// </summary>
    /// <param name="col"></param>
    void setHintText(FocusAreaClass col)
    {
        // Places the label whose name equals col.hintText and hides all other labels. By default
        // it goes at the area's centre; with hintOffset it goes above maxObject for Top or below
        // minObject for bottom. The point is projected through cam and unprojected through
        // targetCam, in the same way as the corners.
        if (textHint != null && textHint.Length>0)
        {
            var hintPos = col.transform.position;
            switch (col.hintAlign)
            {
                case FocusAreaClass.HintAlign.Top:
                    hintPos.y = col.maxObject.position.y + col.hintOffset;
                    break;
                case FocusAreaClass.HintAlign.bottom:
                    hintPos.y = col.minObject.position.y - col.hintOffset;
                    break;
            }
            
            var s1 = cam.WorldToScreenPoint(hintPos);
            var p1 = targetCam.ScreenToWorldPoint(new Vector2(s1.x, s1.y));

            for (int i = 0; i < textHint.Length; i++)
            {
                if (textHint[i].name == col.hintText)
                {
                    if (!textHint[i].gameObject.activeInHierarchy)
                        textHint[i].gameObject.SetActive(true);
                    textHint[i].transform.position = p1;
                }
                else
                    if (textHint[i].gameObject.activeInHierarchy)
                        textHint[i].gameObject.SetActive(false);
            }
        }

    }

  

   
}
