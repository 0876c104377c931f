/// <summary>
/// Contract for objects that respond to a button action through one parameterless callback.
/// </summary>
interface IButtonActionListener
{
    void OnAction();
}
