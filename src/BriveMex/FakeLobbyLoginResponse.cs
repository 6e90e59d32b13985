/*
 * Declares the Details and Player parts of a login reply; each private field starts at -1, false
 * or an empty string.
 */
namespace BriveMex {
	public class FakeLobbyLoginResponse {
		public class Details {
			private string Token = string.Empty;
			private int Status = -1;

			public Details () {

			}
		}

		public class Player {
			private bool isShortLogin;
			private long CoinBalance = -1;
			private int CoinRate = -1;
			private string Currency = string.Empty;
			private string DisplayName = string.Empty;
			private long FundBalance = -1;
			private string OpId = string.Empty;
			private string PlayerId = string.Empty;

			public Player () {

			}
		}
	}
}
