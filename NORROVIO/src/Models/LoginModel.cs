namespace NORROVIO.Models
{
    /// <summary>
    /// Holds login credentials. Password is a plain string property.
    /// </summary>
    public class LoginModel
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// Holds the session token and resource reference returned after login.
    /// </summary>
    public class LoginResponse
    {
        /// <summary>
        /// Gets or sets ResourceReference
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("resourceReference")]
        public string ResourceReference { get; set; }

        /// <summary>
        /// Gets or sets SessionToken
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("sessionToken")]
        public string SessionToken { get; set; }
    }
}
