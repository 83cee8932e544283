/*
 * Credentials that the rest client serializes to JSON for its login call.
 */
namespace DataSystemWebConnector.WebCommunication
{
    internal class LoginRequest
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
