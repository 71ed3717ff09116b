/// <summary>
/// What a boy or girl favours, and the stat a company slot adds; values as in the tables.
/// </summary>
public enum LovingType { Iq = 1, Eq = 2, Stamination = 3, Memory = 4, Imagination = 5, Charm = 6, Round_money = 7, CloseFriend = 8 }
