/*
 * Defines the lobby login service: its URL is the shared base API address plus "login", and
 * Request holds the credentials that are posted.
 */
using BriveMex.Network;

namespace BriveMex {
  public class FakeLobbyLogin : LobbyServiceManager.CustomConnectionService {
    public class Request {
      public string playerLoginId;
      public string playerPassword;
      public string appKey;
    }

    public override string GetUrl() {
      return FakeProxyLoginProperties.tempApiUrl + "login";
    }
  }
}
