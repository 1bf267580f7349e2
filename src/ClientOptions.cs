/*
 * Holds the connection settings for BaseClient and the derived clients; TimeOut is in seconds.
 */
namespace Weltetor.Wildcat.User.Communication.Client
{
    public class ClientOptions
    {
        public string Host { get; set; } = null!;
        public string UserName { get; set; } = null!;
        public string Password { get; set; } = null!;
        public double TimeOut { get; set; }
    }
}
