/*
 * Outcome of a login attempt: a token, whether the attempt succeeded and a description text, all
 * set once by the constructor and read-only afterward.
 */
using UnityEngine;

namespace MinoDex.Dino2
{
    public class LoginResult
    {
        private string _token;
        public string token { get { return _token; } }
        private bool _loginSuccess;
        public bool loginSuccess { get { return _loginSuccess; } }
        private string _loginDes;
        public string loginDes { get { return _loginDes; } }

        public LoginResult(string _token, bool _loginSuccess, string _loginDes)
        {
            this._token = _token;
            this._loginSuccess = _loginSuccess;
            this._loginDes = _loginDes;
        }
    }
}
