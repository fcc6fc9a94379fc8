/// <summary>
/// Type ids of the recorded session actions named by this enum. Some actions set a literal id
/// instead (GotGoalAction 8, NosOnAction 9, NosOffAction 11, RemovePlayersAction 15, JumpAction 17,
/// PauseGameAction 23), so these values avoid those numbers.
/// </summary>
public enum GameActions
{
    CAR_STATE = 1,
    BALL_STATE = 2,
    BALL_HIT = 3,
    ADD_PLAYERS = 4,
    CREATE_BALL = 5,
    ROOM_CHANGED = 6,
    CREATE_CAR = 7
}
