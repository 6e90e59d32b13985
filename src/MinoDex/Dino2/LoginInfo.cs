/*
 * Holds a login id and password exactly as passed in, read-only afterward; no check or
 * transformation is applied.
 */
using UnityEngine;

namespace MinoDex.Dino2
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
