/// <summary>
/// A fired bullet; Unit and SubUnit call Move on each one they take from a pool.
/// </summary>
public interface IBullet
{
    void Move();
}
