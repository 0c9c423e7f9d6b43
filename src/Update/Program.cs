namespace ZALTANO.DriversWorkSpace.Update
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
        }
    }
}
