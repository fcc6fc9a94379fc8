// Stand-in for Photon PUN's Photon.MonoBehaviour (a MonoBehaviour with a photonView accessor).
namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView
		{
			get { return PhotonView.Get(this); }
		}
	}
}
