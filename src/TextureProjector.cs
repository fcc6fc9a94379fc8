using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The livery of the garage car being edited: body colour and finish, wheels, prop and the decals
/// projected onto it. It sits on the car; Repaint puts the livery on the car's body materials. The
/// livery is kept per car in the "<car>_projector" pref as a snapshot string.
/// </summary>
public class TextureProjector : MonoBehaviour
{
	public enum BodyType
	{
		Metal,
		Matt
	}

	/// <summary>
	/// A body material decals are painted on; lastActiveRenderer is the renderer the active decal
	/// was last found on (-1: work it out again).
	/// </summary>
	public class DecalableTexture
	{
		public Renderer renderer;
		public Material material;
		public int lastActiveRenderer = -1;
		public int decalCount;
	}

	/// <summary>
	/// The projector of the car selected in the garage (CarInformations sets it).
	/// </summary>
	public static TextureProjector Instance;

	public string carName;
	public Renderer[] bodyRenderers;
	public GameObject[] frontWheels;
	public GameObject[] rearWheels;
	public GameObject[] props;

	public Color bodyColor = Color.white;
	public BodyType bodyType = BodyType.Metal;
	public int wheelTypeFront;
	public int wheelTypeRear;
	public string propId = string.Empty;
	public int lastFrontWheelVisualized;
	public int lastRearWheelVisualized;

	public List<TextureDecal> Decals = new List<TextureDecal>();
	public List<DecalableTexture> decalableTextures = new List<DecalableTexture>();

	public TextureProjectorSnapshot lastSaved;

	private TextureDecal active;

	public TextureDecal Active
	{
		get { return active; }
		set
		{
			active = value;
			if (active != null)
				active.isDepthCalculated = false;
		}
	}

	public TextureProjectorSnapshot Snapshot
	{
		get { return TextureProjectorSnapshot.From(this); }
		set
		{
			active = null;
			if (value != null)
				value.ApplyTo(this);
			SetWheel(wheelTypeFront, wheelTypeRear, true, true);
			SetProps(propId, true, true);
			Repaint();
		}
	}

	void Awake()
	{
		if (string.IsNullOrEmpty(carName))
			carName = GetComponentInParent<CarInformations>().carName;
		if (bodyRenderers == null || bodyRenderers.Length == 0)
			bodyRenderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in bodyRenderers)
		{
			DecalableTexture t = new DecalableTexture();
			t.renderer = r;
			t.material = r.material;
			decalableTextures.Add(t);
		}
	}

	void Start()
	{
		string saved = GetLocalTexture(carName);
		lastSaved = string.IsNullOrEmpty(saved) ? TextureProjectorSnapshot.From(this) : new TextureProjectorSnapshot(saved);
		Snapshot = lastSaved;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	/// <summary>
	/// The livery a car was last saved with on this device, as a snapshot string ("" if none).
	/// </summary>
	public static string GetLocalTexture(string car)
	{
		return PlayerPrefsWrapper.GetString(car + "_projector", string.Empty);
	}

	public void Save(string snapshot)
	{
		PlayerPrefsWrapper.SetString(carName + "_projector", snapshot);
		PlayerPrefsWrapper.Save();
	}

	public void StartEditMode()
	{
		Repaint();
	}

	public void EndEditMode()
	{
		Active = null;
		Repaint();
	}

	/// <summary>
	/// Moves the active decal's work forward: a decal that moved has its depth worked out again.
	/// </summary>
	public void Update()
	{
		if (active != null && !active.isDepthCalculated)
			Repaint();
	}

	public void Clear()
	{
		Decals.Clear();
		Active = null;
		Repaint();
	}

	public TextureDecal AddDecal(string image, bool isText, float minScale, float maxScale, bool colored, int groupId)
	{
		TextureDecal d = new TextureDecal();
		d.imageFile = image;
		d.isText = isText;
		d.minScale = minScale;
		d.maxScale = maxScale;
		d.colored = colored;
		d.groupId = groupId;
		Texture2D tex = Resources.Load(image, typeof(Texture2D)) as Texture2D;
		if (tex != null && tex.height > 0)
			d.aspect = (float)tex.width / tex.height;
		AddDecal(d, 0);
		Active = d;
		return d;
	}

	public void AddDecal(TextureDecal decal, int index)
	{
		index = Mathf.Clamp(index, 0, Decals.Count);
		Decals.Insert(index, decal);
		Repaint();
	}

	public void SetCubeMap(BodyType type)
	{
		bodyType = type;
		Repaint();
	}

	/// <summary>
	/// Shows the wheel types (-1 keeps a side as it is). Unless temporary (a locked wheel tried on),
	/// they become the car's wheels.
	/// </summary>
	public void SetWheel(int front, int rear, bool temporary, bool visualize)
	{
		if (!temporary)
		{
			if (front >= 0)
				wheelTypeFront = front;
			if (rear >= 0)
				wheelTypeRear = rear;
		}
		if (!visualize)
			return;
		if (front >= 0)
		{
			lastFrontWheelVisualized = front;
			ShowOnly(frontWheels, front);
		}
		if (rear >= 0)
		{
			lastRearWheelVisualized = rear;
			ShowOnly(rearWheels, rear);
		}
	}

	/// <summary>
	/// Same rule for the prop: the object named id is shown, the others hidden.
	/// </summary>
	public void SetProps(string id, bool temporary, bool visualize)
	{
		if (!temporary)
			propId = id;
		if (!visualize || props == null)
			return;
		foreach (GameObject p in props)
		{
			if (p != null)
				p.SetActive(p.name == id);
		}
	}

	static void ShowOnly(GameObject[] objects, int index)
	{
		if (objects == null)
			return;
		for (int i = 0; i < objects.Length; i++)
		{
			if (objects[i] != null)
				objects[i].SetActive(i == index);
		}
	}

	/// <summary>
	/// Puts the livery on the body: the colour and finish on each material, and each decal on the
	/// body part its projection falls on (the nearest renderer along its forward).
	/// </summary>
	public void Repaint()
	{
		for (int i = 0; i < Decals.Count; i++)
			Decals[i].index = i;
		foreach (DecalableTexture t in decalableTextures)
		{
			t.decalCount = 0;
			if (t.material == null)
				continue;
			t.material.color = bodyColor;
			t.material.SetFloat("_Metal", bodyType == BodyType.Metal ? 1f : 0f);
		}
		foreach (TextureDecal d in Decals)
		{
			int r = RendererOf(d);
			if (r >= 0)
				decalableTextures[r].decalCount++;
			if (d == active)
			{
				foreach (DecalableTexture t in decalableTextures)
					t.lastActiveRenderer = r;
			}
			d.isDepthCalculated = true;
			d.imageChanged = false;
		}
	}

	int RendererOf(TextureDecal d)
	{
		int best = -1;
		float bestDist = float.MaxValue;
		for (int i = 0; i < decalableTextures.Count; i++)
		{
			Renderer r = decalableTextures[i].renderer;
			if (r == null)
				continue;
			Vector3 to = r.transform.position - d.position;
			float along = Vector3.Dot(to, d.forward);
			if (along < 0f && !d.paintThrough)
				continue;
			float dist = (to - d.forward * along).magnitude;
			if (dist < bestDist)
			{
				bestDist = dist;
				best = i;
			}
		}
		return best;
	}
}
