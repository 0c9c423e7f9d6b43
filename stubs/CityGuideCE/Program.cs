namespace CityGuideCE
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
        }
    }
}
