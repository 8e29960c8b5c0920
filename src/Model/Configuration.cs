namespace TotalControlLite.Model
{
    /// <summary>
    /// The session given by an online login.
    /// </summary>
    public class Configuration
    {
        public int SchoolID { get; set; }
        public string AuthToken { get; set; }
    }
}
