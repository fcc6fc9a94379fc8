/// <summary>
/// Offers: the hours between two offers come from the server config ("OfferIntervalInHours").
/// </summary>
public class OfferManager
{
	public static int offerIntervalInHours = 24;
}
