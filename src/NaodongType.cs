/// <summary>
/// The kind of a brain node (naodong.type, also the row of naodong_type). Wisdom to Willpower are
/// the stat kinds, which magic nodes (magic_type 4 to 8) aim at as magic_type - 2; Same chains to
/// nodes of the same kind, Next leads to the next level.
/// </summary>
public enum NaodongType { Wisdom = 2, IQ = 3, EQ = 4, Memory = 5, Imagination = 6, Willpower = 7, Same = 25, Next = 26 }
