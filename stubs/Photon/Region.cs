// Stand-in for Photon PUN's Region (one Photon Cloud region as the name server lists it).
public class Region
{
	public string CodeStr;
	public int Ping;

	public Region(string code)
	{
		CodeStr = code;
	}

	public override string ToString()
	{
		return CodeStr + " " + Ping + "ms";
	}
}
