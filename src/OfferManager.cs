// Offers: the hours between two offers come from the server config ("OfferIntervalInHours").
public class OfferManager
{
	public static int offerIntervalInHours = 24;
}
