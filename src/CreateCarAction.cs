// The recorded action that creates a car in a session. So far only its default body model is
// written: the "car_body_model" preference falls back to it until the player picks a car.
public class CreateCarAction : GameAction
{
    // The game's code does not name its cars (they are scene and asset data, matched by
    // CarInformations.carName); the garage's default car must carry this name.
    public static string defaultCar = "DefaultCar";
}
