/// <summary>
/// Contract for objects notified through a parameterless callback upon death.
/// </summary>
interface IDeathListener
{
    void OnDead();
}
