/// <summary>
/// The three bars of an election candidate, in the order of their gains.
/// </summary>
public enum CandidateProperty { masses, moral, relation }
