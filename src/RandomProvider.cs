/// <summary>
/// The game's one random source.
/// </summary>
public static class RandomProvider
{
    static readonly System.Random random = new System.Random();

    public static System.Random GetInstance()
    {
        return random;
    }
}
