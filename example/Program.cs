// The start of the game; a later change builds the scenes and runs the frames here.
public static class Program
{
    public static void Main()
    {
    }
}
