using UnityEngine;

namespace MinoDex.Fish4
{
    /// <summary>
    /// 전송된 로그인 정보에 대한 결과 값
    /// </summary>
    public class LoginResult
    {
		//token
		private string _token;
        public string token
        {
            get { return _token; }
        }
		//로그인 실패유무
		private bool _loginSuccess;
        public bool loginSuccess
        {
            get { return _loginSuccess; }
        }
		//결과 내용
		private string _loginDes;
        public string loginDes
        {
            get { return _loginDes; }
        }

        /// <summary>
        /// 로그인 결과 값을 생성
        /// </summary>
        public LoginResult(string _token, bool _loginSuccess, string _loginDes)
        {
            this._token = _token;
            this._loginSuccess = _loginSuccess;
            this._loginDes = _loginDes;
        }
    }
}
