// The start: does the Unity player's part (see README.md).
public static class Player
{
    public static void Main(string[] args)
    {
    }
}
