/// <summary>
/// The price the server gives a product in the virtual market: what it costs in coins.
/// </summary>
public class VMPrice
{
	public string productId;
	public int coins;
}
