/*
 * Holds the result of a login attempt: a token, a success flag and a description string, all fixed
 * when the object is built. The constructor does not link the three values, so any combination can
 * be stored.
 */
using UnityEngine;

namespace MinoDex.MicroFish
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
