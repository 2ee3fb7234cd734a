/// <summary>
/// A contract for any type offering one parameterless, result-free Interact call.
/// </summary>
public interface INodeInteractable
{
    void Interact();
}
