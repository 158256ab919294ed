/// <summary>
/// ボス撃破アニメーションの目印
/// </summary>
public interface AnimationBossDead
{
}
