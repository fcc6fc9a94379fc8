// Stand-in for the Facebook SDK's FB (sign-in service; not rebuilt here): there is no Facebook login in this build, so no one is ever logged in.
public static class FB
{
	public static bool IsLoggedIn { get { return false; } }
}
