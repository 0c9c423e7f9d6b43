namespace DispatchServer
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
        }
    }
}
