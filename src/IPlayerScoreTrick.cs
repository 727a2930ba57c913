/// <summary>
/// A scoring trick, updated each frame and closed out at level end.
/// </summary>
public interface IPlayerScoreTrick {
    void OnUpdate();
    void EndLevel();
    float Score { get; }
    string Name { get; }
    string Connective { get; }
}
