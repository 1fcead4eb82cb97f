/// <summary>
/// The player's unit. Its user steers it, so it has no fight of its own; its sword deals the damage.
/// </summary>
public class PlayerController : HumanoidController
{
    public Sword sword;
}
