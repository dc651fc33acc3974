/// <summary>
/// An enemy that C_Enemy sends moving and that bullets hit.
/// </summary>
public interface IEnemy
{
    void Move(Enum.PATTERN pattern);
    void OnCollisionBullet(float attack, Enum.CONDITION c = Enum.CONDITION.NORMAL);
}
