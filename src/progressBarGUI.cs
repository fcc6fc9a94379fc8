using UnityEngine;

/// <summary>
/// Progress bar in percent (0 to 100). The bar transform is scaled along x to the progress, from
/// the full width it had when the component woke.
/// </summary>
public class progressBarGUI : MonoBehaviour
{
	public Transform bar;

	[SerializeField]
	private int _progress = 100;

	private Vector3 fullScale = Vector3.one;

	public int progress
	{
		get
		{
			return _progress;
		}
		set
		{
			_progress = Mathf.Clamp(value, 0, 100);
			UpdateBar();
		}
	}

	void Awake()
	{
		if(bar)
			fullScale = bar.localScale;
		UpdateBar();
	}

	private void UpdateBar()
	{
		if(bar)
			bar.localScale = new Vector3(fullScale.x * _progress / 100f, fullScale.y, fullScale.z);
	}
}
