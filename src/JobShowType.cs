/// <summary>
/// How the career map shows a job: reached, still hidden, or open to reach.
/// </summary>
public enum JobShowType { Get, Lock, Unlock }
