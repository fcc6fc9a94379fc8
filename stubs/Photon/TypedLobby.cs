// Stand-in for Photon PUN's TypedLobby (callers only pass null: the default lobby).
public class TypedLobby { }
