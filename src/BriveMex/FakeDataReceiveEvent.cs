/*
 * Holds one static, parameterless event; DoDataReceiveEvent raises it for every subscriber and
 * does nothing while none are attached.
 */
namespace BriveMex {
	public class FakeDataReceiveEvent {
		public delegate void OnDataReceiveGenericEvent();
		public static event OnDataReceiveGenericEvent OnDataReceiveEvent;

		public static void DoDataReceiveEvent() {
			if (OnDataReceiveEvent != null) {
				OnDataReceiveEvent ();
			}
		}
	}
}
