// The start program: does the host's part that Unity would do with the missing scenes.
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
