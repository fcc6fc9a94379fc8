/*
 * Keeps one ObjectFold record per Unity object, holding an editor fold flag and per-property
 * enable settings. Records are found by a linear search of objectsFoldsState that matches objectId
 * to the given object by reference. Records are created lazily: reading a fold state or setting a
 * property enable adds one if none exists. Applying a profile looks up records and calls
 * applyProperties with the chosen profile id, either for all records or for one of the three typed
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class GamePrfileObject : MonoBehaviour
{
    

    /// <summary>
    /// Each list starts with a null entry at index 0; a null entry gets no record, since
    /// setObjectFold only stores UnityEngine.Object values.
    /// </summary>
    public GamePrfileObject()
    {
        componentsLST.Add(null);
        objectsLST.Add(null);
        materialsLST.Add(null);
    }
    [HideInInspector]
    public List<Component> componentsLST = new List<Component>();
    [HideInInspector]
    public List<GameObject> objectsLST = new List<GameObject>();
    [HideInInspector]
    public List<Material> materialsLST = new List<Material>();

    [HideInInspector]
  public  List<ObjectFold> objectsFoldsState = new List<ObjectFold>();

    

    /// <summary>
    /// The array position is the profile id, so "Windows" is 0, "Mobile" 1 and "Web" 2.
    /// </summary>
    public static string[] profiles = new string[] { "Windows", "Mobile", "Web" };
    /// <summary>
    /// Returns the first matching record, or null when none matches.
    /// </summary>
    ObjectFold getFoldState(object obj) {
        for (int i = 0; i < this.objectsFoldsState.Count; i++)
        {
            if (this.objectsFoldsState[i].objectId == obj) { return this.objectsFoldsState[i]; }
        }
        return null;

    }
    /// <summary>
    /// For a Transform it first removes the records of its GameObject, then every record of the
    /// Transform itself, so duplicate records go as well.
    /// </summary>
    public bool remFoldState(object obj)
    {
        if (obj is Transform) { remFoldState((obj as Transform).gameObject); }
        for (int i = 0; i < this.objectsFoldsState.Count; i++)
        {
            if (this.objectsFoldsState[i].objectId == obj) {
                objectsFoldsState.RemoveAt(i);
                // Steps back after RemoveAt so that the entry shifted into slot i is checked too.
                i--;
            }
       }
        return false;
    }

    /// <summary>
    /// Reading has a side effect: an object with no record gets one, expanded (true), and true is
    /// returned.
    /// </summary>
    public bool getObjectFold(object obj) { 
        ObjectFold f= getFoldState(obj);
        if (f != null) {return f.foldValue; }
        setObjectFold(obj, true);
        return true;
    }
    /// <summary>
    /// Only UnityEngine.Object values are stored; anything else returns null and changes nothing.
    /// </summary>
    public ObjectFold setObjectFold(object obj,bool val) {
        if (obj is Object)
        {
            ObjectFold f = getFoldState(obj);
            if (f != null) {
                f.foldValue = val;
                return f;
            }
            f = new ObjectFold();
            f.objectId = obj as Object;
            f.foldValue = val;
            objectsFoldsState.Add(f);
            return f;
        }
        else { return null; }
    }
    /// <summary>
    /// An object with no record reports false for every property.
    /// </summary>
    public bool getPropertyEnable(object obj, string pname, object pvalue, System.Type ptype) {
        ObjectFold f = getFoldState(obj);
        if (f != null) { return f.getPropertyEnable(pname, pvalue, ptype); }
        return false;
    }
    /// <summary>
    /// If the object has no record yet, one is made with fold true before the property is set.
    /// </summary>
    public void setPropertyEnable(object obj, string pname, object pvalue, System.Type ptype,bool val)
    {
        if (obj is Object)
        {
            ObjectFold f = getFoldState(obj);
            if (f != null){f.setPropertyEnable(pname,pvalue, ptype, val); return; } else {
                f=setObjectFold(obj,true);
                if (f != null) {
                    f.setPropertyEnable(pname, pvalue, ptype, val);
                }
            }
        }
    }
    public void applyProfile(int profileId)
    {
        
        for (int i = 0; i < this.objectsFoldsState.Count; i++)
        {
            
            // This is Unity's overloaded != null, so records of destroyed objects are skipped as
            // well as null ones.
            if (this.objectsFoldsState[i].objectId != null)
            {
    
                this.objectsFoldsState[i].applyProperties(profileId);
            }

        }

    }
    /// <summary>
    /// type 0 walks components, 1 materials and 2 objects; any other value does nothing.
    /// </summary>
    public void applyProfile(int profileId,int type)
    {
        if (type == 0)
        {
            for (int i = 0; i < this.componentsLST.Count; i++)
            {
                ObjectFold f = getFoldState(this.componentsLST[i]);
                if (f != null) { f.applyProperties(profileId); }
            }
            return;
        }
        if (type == 1)
        {
            for (int i = 0; i < this.materialsLST.Count; i++)
            {
                ObjectFold f = getFoldState(this.materialsLST[i]);
                if (f != null) { f.applyProperties(profileId); }
            }
            return;
        }
        if (type == 2)
        {
            for (int i = 0; i < this.objectsLST.Count; i++)
            {
                ObjectFold f = getFoldState(this.objectsLST[i]);
                if (f != null) { f.applyProperties(profileId); }
            }
            return;
        }
    }
	/// <summary>
	/// Maps the name to its index in profiles, e.g. "Web" applies profile 2; an unknown name
	/// applies nothing.
	/// </summary>
	public void applyProfile(string name){
		for (int i=0;i<profiles.Length;i++){
			if (name==profiles[i]){
				applyProfile(i);
				break;
			}
		}
	}
	// Use this for initialization
	void Start ()
	{
	
	}

	
}
