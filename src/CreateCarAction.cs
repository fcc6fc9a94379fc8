using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// The recorded action that creates a player's car in a session: the car prefab of the chosen body
/// model (Resources), at the given pose, with its session id and owner. The own car of a live
/// session becomes the session's player car and the input relay's car, followed by the cameras;
/// replay cars are plain copies driven by the recorded states. Going backward removes the car
/// again. The "car_body_model" preference falls back to defaultCar until the player picks a car.
/// </summary>
public class CreateCarAction : GameAction
{
    /// <summary>
    /// The game's code does not name its cars (they are scene and asset data, matched by
    /// CarInformations.carName); the garage's default car must carry this name.
    /// </summary>
    public static string defaultCar = "DefaultCar";

    public int PlayerId;
    public int CarId;
    public bool Mine;
    public bool IsAI;
    public string Model = string.Empty;
    public string Texture = string.Empty;
    public Vector3 Position;
    public Quaternion Rotation = Quaternion.identity;

    public CreateCarAction()
    {
        TypeId = (int)GameActions.CREATE_CAR;
    }

    public override int GetMemSize()
    {
        int mem = base.GetMemSize();
        mem += GameSessionUtil.GetMemSize(PlayerId) + GameSessionUtil.GetMemSize(CarId);
        mem += GameSessionUtil.GetMemSize(Mine) + GameSessionUtil.GetMemSize(IsAI);
        mem += GameSessionUtil.GetMemSize(Model) + GameSessionUtil.GetMemSize(Texture);
        mem += GameSessionUtil.GetMemSize(Position) + 4;
        return mem;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        w.Write(PlayerId);
        w.Write(CarId);
        w.Write(Mine);
        w.Write(IsAI);
        GameSessionUtil.WriteString(w, Model);
        GameSessionUtil.WriteString(w, Texture);
        GameSessionUtil.Write(w, Position);
        w.Write(DataCompressor.Compress(Rotation));
    }

    public override void Read(BinaryReader r)
    {
        base.Read(r);
        PlayerId = r.ReadInt32();
        CarId = r.ReadInt32();
        Mine = r.ReadBoolean();
        IsAI = r.ReadBoolean();
        Model = r.ReadString();
        Texture = r.ReadString();
        Position = GameSessionUtil.ReadVector(r);
        Rotation = DataCompressor.DecompressQuaternion(r.ReadInt32());
    }

    public override string WriteDebug()
    {
        return base.WriteDebug() + "PlayerId " + PlayerId + ", CarId " + CarId + ", Mine " + Mine + ", Model " + Model + System.Environment.NewLine;
    }

    public override GameAction Copy()
    {
        return new CreateCarAction() { TimeStart = TimeStart, TimeEnd = TimeEnd, PlayerId = PlayerId, CarId = CarId, Mine = Mine, IsAI = IsAI, Model = Model, Texture = Texture, Position = Position, Rotation = Rotation };
    }

    public override void Start(GameSession session, bool forward)
    {
        if (!forward)
        {
            NetworkRigidbody old = session.cars.Find(x => x.sessionId == CarId);
            if (old != null)
            {
                session.cars.Remove(old);
                Object.Destroy(old.gameObject);
            }
            return;
        }
        if (session.cars.Find(x => x.sessionId == CarId) != null)
        {
            Debug.LogError("session already has car " + CarId);
            return;
        }
        GameObject prefab = Resources.Load<GameObject>(string.IsNullOrEmpty(Model) ? defaultCar : Model);
        GameObject go = GameSessionUtil.Instantiate(prefab, Position, Rotation, !session.IsReplay);
        if (go == null)
        {
            Debug.LogError("Can not load car " + Model);
            return;
        }
        go.name = Model;
        if (go.GetComponent<Rigidbody>() == null)
            go.AddComponent<Rigidbody>();
        NetworkRigidbody car = go.GetComponent<NetworkRigidbody>();
        if (car == null)
            car = go.AddComponent<NetworkRigidbody>();
        if (go.GetComponent<CarControl>() == null)
            go.AddComponent<CarControl>();
        car.sessionId = CarId;
        car.IsAI = IsAI;
        car.owner = session.GetPlayer(PlayerId);
        if (car.owner == null)
            Debug.LogError("Can not find Player " + PlayerId + " when creating car " + CarId);
        session.cars.Add(car);
        if (session.IsReplay)
        {
            // Replay cars follow the recorded states only.
            car.enabled = false;
            return;
        }
        if (Mine)
        {
            session.PlayerCar = go;
            session.carControl = car.carControl;
            if (RelayGUIInput.instance != null)
                RelayGUIInput.instance.CarObject = go;
            // The chase camera and the camera switcher follow the own car.
            if (SoccerCamera.Instance != null)
            {
                SoccerCamera.Instance.target = go.transform;
                CameraControl cameraControl = SoccerCamera.Instance.GetComponent<CameraControl>();
                if (cameraControl != null)
                    cameraControl.Target = go.transform;
            }
        }
    }
}
