/// <summary>
/// Value object carrying a single integer count of tries left.
/// </summary>
public struct BilkajagtenWrongAnswerVO
{
    public int triesLeft;
}
