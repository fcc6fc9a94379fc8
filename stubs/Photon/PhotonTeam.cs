// Stand-in support for this project's modified PUN copy: the team value PhotonPlayer.Team and
// Room.GetTeamCount work with. The game's team enum lives in the game assembly, which the stand-ins
// cannot reference, so this value holds any enum's number and compares by it (implicit from any enum).
using System;

public struct PhotonTeam
{
	readonly int value;

	PhotonTeam(int value)
	{
		this.value = value;
	}

	internal static PhotonTeam FromProperty(object property)
	{
		return new PhotonTeam(property == null ? 0 : Convert.ToInt32(property));
	}

	public static implicit operator PhotonTeam(Enum team)
	{
		return new PhotonTeam(Convert.ToInt32(team));
	}

	public static bool operator ==(PhotonTeam a, PhotonTeam b)
	{
		return a.value == b.value;
	}

	public static bool operator !=(PhotonTeam a, PhotonTeam b)
	{
		return a.value != b.value;
	}

	public override bool Equals(object obj)
	{
		return obj is PhotonTeam && ((PhotonTeam)obj).value == value;
	}

	public override int GetHashCode()
	{
		return value;
	}

	public override string ToString()
	{
		return value.ToString();
	}
}
