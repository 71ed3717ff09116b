/// <summary>
/// The axis a dragged object keeps to; None follows the pointer.
/// </summary>
public enum DragDir { None, X, Y }
