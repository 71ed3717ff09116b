/// <summary>
/// Called when a talk or an animation is over.
/// </summary>
public delegate void begintalkoverAction();
