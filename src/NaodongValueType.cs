/// <summary>
/// What a brain node grants: wisdom, a stat at once (2 to 6), or a stat every round (8 to 12).
/// </summary>
public enum NaodongValueType { None = 0, Wisdom = 1, IQ = 2, EQ = 3, Imagination = 4, Memory = 5, Stamination = 6, RoundIQ = 8, RoundEQ = 9, RoundImagination = 10, RoundMemory = 11, RoundStamination = 12 }
