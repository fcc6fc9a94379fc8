/// <summary>
/// One game mode: the name GameManager.SetMode takes and the name shown to the player.
/// </summary>
[System.Serializable]
public class ModeData
{
	public string name = string.Empty;
	public string readableName = string.Empty;
}
