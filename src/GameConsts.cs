/// <summary>
/// The bubble game's difficulties, each the level a run starts at.
/// </summary>
public static class GameConsts
{
    public const int DifficultLevel_simple = 1;
    public const int DifficultLevel_middle = 5;
    public const int DifficultLevel_hard = 10;
}
