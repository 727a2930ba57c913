/// <summary>
/// Three balance states. The default value is Center.
/// </summary>
public enum PlayerBalanceState {
    Center,
    Normal,
    OnEdge
}
