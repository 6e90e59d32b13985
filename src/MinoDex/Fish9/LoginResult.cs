/*
 * Returns the outcome of a login: a token, whether it worked, and a text describing the result.
 * All three are fixed once the object is built.
 */
namespace MinoDex.Fish9
{
    public class LoginResult
    {
        public LoginResult(string _token, bool _loginSuccess, string _loginDes)
        {
            this._token = _token;
            this._loginSuccess = _loginSuccess;
            this._loginDes = _loginDes;
        }
        private string _token; public string token { get { return _token; } }
        private bool _loginSuccess; public bool loginSuccess { get { return _loginSuccess; } }
        private string _loginDes; public string loginDes { get { return _loginDes; } }
    }
}
