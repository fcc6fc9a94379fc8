/*
 * Marks a rectangular area, spanned by its Min and Max children, for DrawFocuseArea to frame. Each
 * area joins the static FocusAreas list in Start and leaves it when destroyed. OnEnable copies the
 * sizes and speed from the DrawFocuseArea it finds and resets Size to maxSize. Update then shrinks
 * Size toward minSize at Speed units per second; for example, going from 100 to 20 at a Speed of
 * 300 takes about 0.27 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class FocusAreaClass : MonoBehaviour
{

    public enum HintAlign
    {
        Top, Center, bottom
    }
    public static List<FocusAreaClass> FocusAreas = new List<FocusAreaClass>();
    private float maxSize = 100;
    private float minSize = 20;
    private float Speed = 300;
    public float Size = 20;

    public Transform minObject;
    public Transform maxObject;

    public string hintText;
    public HintAlign hintAlign = HintAlign.Center;

    private bool mVisible = true;
    private Transform target;

    public float hintOffset = 0;

    public bool Visible
    {
        get { return mVisible; }
        set
        {
            // Only a change from hidden to visible reruns OnEnable, which restarts the shrink.
            if (mVisible == value) return;
            mVisible = value;
            if (mVisible) OnEnable();
        }
    }

    void Start()
    {
        if (minObject == null)
            minObject = utiles.findChildByName<Transform>(gameObject, "Min", false);

        if (maxObject == null)
            maxObject = utiles.findChildByName<Transform>(gameObject, "Max", false);

        FocusAreas.Add(this);
    }

    private void Update()
    {

        var dest = minSize;
        Size = Mathf.MoveTowards(Size, dest, Time.deltaTime * Speed);

    }

    private Transform mTrans;
    /// <summary>
    /// This reference is shared by all areas and is searched for only while it is still null.
    /// </summary>
    private static DrawFocuseArea dfa;

    void OnEnable()
    {
        if (dfa == null)
        {
            dfa = FindObjectOfType(typeof(DrawFocuseArea)) as DrawFocuseArea;
        }
        if (dfa)
        {
            maxSize = dfa.maxSize;
            minSize = dfa.minSize;
            Speed = dfa.Speed;
            mTrans = transform;

            target = dfa.cam.transform;
        }
        Size = maxSize;
    }

    void OnDestroy()
    {
        FocusAreas.Remove(this);
    }
}
