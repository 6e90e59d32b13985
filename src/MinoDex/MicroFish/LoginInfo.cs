/*
 * Holds the id and password used for a login request. Both are stored by the constructor and read
 * through getter-only properties, and neither is checked here.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class LoginInfo
    {
        private string _loginId;
        public string loginId { get { return _loginId; } }

        private string _loginPassword;
        public string loginPassword { get { return _loginPassword; } }

        public LoginInfo(string _loginId, string _loginPassword)
        {
            this._loginId = _loginId;
            this._loginPassword = _loginPassword;
        }
    }
}
