/*
 * Writes a Photon Hashtable holding a null, a float and an int through Write, reads it back, and
 * checks that the int survives and the whole stream is consumed.
 */
using System.IO;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// Room properties as a replay's room change stores them (HashtableExt).
public class ProfileDataTests
{
	[Fact]
	public void RoomPropertiesReadBackAfterARemovedOrUnsupportedValue()
	{
		var changed = new Hashtable();
		changed["room_password"] = null;
		changed["speed"] = 1.5f;
		changed["RedTeamScore"] = 2;
		var stream = new MemoryStream();
		changed.Write(new BinaryWriter(stream));
		stream.Position = 0;
		var read = new Hashtable();
		read.Read(new BinaryReader(stream));
		Assert.Equal(2, read["RedTeamScore"]);
		Assert.Null(read["room_password"]);
		Assert.Equal(stream.Length, stream.Position);
	}
}
