/// <summary>
/// Something the builder can ask to refresh its piece.
/// </summary>
public interface IBuilderObject
{
    void UpdatePiece();
}
