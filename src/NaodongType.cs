/// <summary>
/// The kind of a brain node (naodong.type, also the row of naodong_type). Wisdom to Willpower are
/// the stat kinds in the order of NaodongValueType; magic nodes (magic_type 4 to 8) aim at IQ to
/// Willpower as magic_type - 2. Same chains to nodes of one kind, Next leads to the next level.
/// </summary>
public enum NaodongType { Wisdom = 1, IQ = 2, EQ = 3, Imagination = 4, Memory = 5, Willpower = 6, Same = 25, Next = 26 }
