/// <summary>
/// One finished generation in the family record.
/// </summary>
public class FamilyRecord
{
    public bool isNoRecord;
    public string name;
    public string school;
    public string job;
    /// <summary>
    /// 1 for a son.
    /// </summary>
    public int sex;
    /// <summary>
    /// Below 0 when the child left home before the exam.
    /// </summary>
    public int gaokaoScore;
    public LoverType loverType;
    public int relationshipCount;
    public int candidateCount;
    public int compositionCount;
    public int starBigAwardCount;
    public int lotteryRewardCount;
}
