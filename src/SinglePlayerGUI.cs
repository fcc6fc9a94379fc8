/*
 * Keeps a static reference to the single-player menu so other code can ask, through static
 * properties, whether mode or arena selection is open or a load is in progress. Each check is
 * false when the instance or its panel object is missing.
 */
using UnityEngine;

public class SinglePlayerGUI : MonoBehaviour 
{
	public GameObject modeSelection;
	public GameObject arenaSelection;
	public static bool IsLoading = false;
	public static SinglePlayerGUI Instance = null;
	void Awake() {
		Instance = this; 
	}

	// Use this for initialization
	void Start () {
	}

	public static bool ModeSelectionActive {
		get {
			return Instance != null && Instance.modeSelection != null && Instance.modeSelection.activeSelf;
		}
	}

	public static bool ArenaSelectionActive {
		get {
			return Instance != null && Instance.arenaSelection != null && Instance.arenaSelection.activeSelf;
		}
	}

	public static bool IsOpened {
		get {
			return IsLoading || ModeSelectionActive || ArenaSelectionActive;
		}
	} 
}
