/*
 * Immutable pair of login id and password, set once by the constructor and read back through
 * read-only properties.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class LoginInfo
    {
        private string _loginId;
        private string _loginPassword;

        public string loginId
        {
            get { return _loginId; }
        }

        public string loginPassword
        {
            get { return _loginPassword; }
        }

        public LoginInfo(string _loginId, string _loginPassword)
        {
            this._loginId = _loginId;
            this._loginPassword = _loginPassword;
        }
    }
}
