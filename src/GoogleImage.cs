/// <summary>
/// A Google+ profile picture reply: { "image": { "url": ... } }, filled by LitJson.
/// </summary>
public class GoogleImage
{
	public class Image
	{
		public string url;
	}

	public Image image;
}
