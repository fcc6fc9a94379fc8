using UnityEngine;

/// <summary>
/// The inbox page for inviting friends to the game.
/// </summary>
public class InvitePage : MonoBehaviour
{
	/// <summary>
	/// Link shared in invitations; the server's ShareURL setting replaces it.
	/// </summary>
	public static string url = "http://game.example/invite/invitation.php?linkId=";
}
