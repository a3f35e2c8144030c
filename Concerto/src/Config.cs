namespace Concerto
{
    /// <summary>
    /// The program's settings. There is no licensee unless one is set.
    /// </summary>
    public static class Config
    {
        public static string version_type = "";
        public static string version_no = "1.000";
        public static string username = "";
    }
}
