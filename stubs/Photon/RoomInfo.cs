// Stand-in for Photon PUN's RoomInfo (a room as the lobby lists it), with this project's additions
// Get<T>, RedTeamCount and BlueTeamCount.
using ExitGames.Client.Photon;

public class RoomInfo
{
	protected string nameField;
	protected int maxPlayersField;
	protected bool openField = true;
	protected bool visibleField = true;
	protected int playerCountField;
	protected Hashtable customPropertiesField = new Hashtable();

	internal RoomInfo(string name, Hashtable properties, int maxPlayers, bool open, bool visible, int playerCount)
	{
		nameField = name;
		NetworkingPeer.MergeProperties(customPropertiesField, properties);
		maxPlayersField = maxPlayers;
		openField = open;
		visibleField = visible;
		playerCountField = playerCount;
	}

	public string name
	{
		get { return nameField; }
	}

	public virtual int playerCount
	{
		get { return playerCountField; }
	}

	// A byte, as in PUN (RoomOptions.maxPlayers is one too).
	public byte maxPlayers
	{
		get { return (byte)maxPlayersField; }
	}

	public bool open
	{
		get { return openField; }
	}

	public bool visible
	{
		get { return visibleField; }
	}

	public bool isLocalClientInside { get; internal set; }

	public Hashtable customProperties
	{
		get { return customPropertiesField; }
	}

	public T Get<T>(string key, T fallback)
	{
		object value;
		// A value stored under another type, such as a long for an int, gives the fallback rather
		// than a cast error.
		if (customPropertiesField.TryGetValue(key, out value) && value is T) return (T)value;
		return fallback;
	}

	public int RedTeamCount
	{
		get { return Get<int>("RedPlayersCount", 0); }
	}

	public int BlueTeamCount
	{
		get { return Get<int>("BluePlayersCount", 0); }
	}

	public override string ToString()
	{
		return string.Format("Room: '{0}' {1},{2} {3}/{4} players.", nameField, visibleField ? "visible" : "hidden", openField ? "open" : "closed", playerCount, maxPlayersField);
	}
}
