using UnityEngine;

/// <summary>
/// The multiplayer time-trial mode's set-up object. Watchers can like a player's car: the like is
/// counted on the car on every client (RPC) and logged for its owner's profile.
/// </summary>
public class InitializeMultiplayerTimeTrialMode : Photon.MonoBehaviour
{
    public static InitializeMultiplayerTimeTrialMode instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public void Like(NetworkRigidbody car)
    {
        if (car == null)
            return;
        if (PhotonNetwork.connected && photonView != null)
            photonView.RPC("LikeRPC", PhotonTargets.All, car.sessionId);
        else
            LikeRPC(car.sessionId);
    }

    [PunRPC]
    void LikeRPC(int carId)
    {
        GameSession session = GameSession.Instance;
        if (session == null)
            return;
        NetworkRigidbody car = session.cars.Find(x => x.sessionId == carId);
        if (car == null)
            return;
        car.likes++;
        if (car.owner != null && !string.IsNullOrEmpty(car.owner.profileId))
            GameData.LikeUsed(car.owner.profileId, car.owner.bundle);
    }
}
