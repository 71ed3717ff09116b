/// <summary>
/// The store the game runs on.
/// </summary>
public enum Platform { weGame, Steam, Other }
