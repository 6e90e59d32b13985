namespace BestHTTP.Authentication
{
    /// <summary>
    /// Where the credentials can be used.
    /// </summary>
    public enum AuthenticationTypes
    {
        Unknown,
        Basic,
        Digest,
        Proxy
    }

    /// <summary>
    /// Represents a set of authentication informations that a user entered.
    /// </summary>
    public sealed class Credentials
    {
        /// <summary>
        /// Set only by the constructors and read-only afterwards.
        /// </summary>
        public AuthenticationTypes Type { get; private set; }
        public string UserName { get; private set; }
        public string Password { get; private set; }

        /// <summary>
        /// The type is Unknown when none is given.
        /// </summary>
        public Credentials(string userName, string password)
            :this(AuthenticationTypes.Unknown, userName, password)
        {
        }

        public Credentials(AuthenticationTypes type, string userName, string password)
        {
            this.Type = type;
            this.UserName = userName;
            this.Password = password;
        }
    }
}
