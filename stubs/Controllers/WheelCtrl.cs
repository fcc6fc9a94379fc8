// Stand-in for the steering-wheel controller plugin's WheelCtrl (the plugin and its device are not available here): there is one controller object, and no wheel is ever connected.
public class WheelCtrl
{
	static WheelCtrl current;

	public static WheelCtrl instance()
	{
		if (current == null) current = new WheelCtrl();
		return current;
	}

	public bool IsConnected()
	{
		return false;
	}
}
