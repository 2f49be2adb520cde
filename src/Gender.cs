/// <summary>
/// Values of ChildProfileData.gender, which is -1 until a gender is chosen.
/// </summary>
public static class Gender
{
    public const int Boy = 0;
    public const int Girl = 1;
}
