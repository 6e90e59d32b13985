using UnityEngine;

namespace MinoDex.Fish4
{
    /// <summary>
    /// 전송된 로그인 정보
    /// </summary>
    public class LoginInfo
    {
		//ID
		private string _loginId;
        public string loginId
        {
            get { return _loginId; }
        }
		//PW
		private string _loginPassword;
        public string loginPassword
        {
            get { return _loginPassword; }
        }

        /// <summary>
        /// 로그인 정보를 생성
        /// </summary>
        public LoginInfo(string _loginId, string _loginPassword)
        {
            this._loginId = _loginId;
            this._loginPassword = _loginPassword;
        }
    }
}
