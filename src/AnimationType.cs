/// <summary>
/// How a gun is held, choosing the player's animator controller.
/// </summary>
public enum AnimationType
{
    BareHands,
    Rifle
}
