/*
 * Carries the id and password entered for a login, fixed at construction.
 */
namespace MinoDex.Fish9
{
	public class LoginInfo
	{
        public LoginInfo(string _loginId, string _loginPassword)
        {
            this._loginId = _loginId;
            this._loginPassword = _loginPassword;
        }
        private string _loginId; public string loginId { get { return _loginId; } }
        private string _loginPassword; public string loginPassword { get { return _loginPassword; } }
    }
}
