/*
 * At Awake, fires inspector-configured events for entries that match the running platform and, on
 * Android, the device model.
 */
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class SpecificDeviceHelper : MonoBehaviour
	{
		[System.Serializable]
		public class Properties
		{
			public RuntimePlatform platform;
			public string deviceIdentifier;
			public UnityEvent triggerEvent;
		}
		
		[SerializeField]
		private Properties[] propertieses;

		private void Awake()
		{
			for (int i = 0; i < this.propertieses.Length; i++)
			{
				if (this.propertieses[i].platform == Application.platform)
				{
					switch (this.propertieses[i].platform)
					{
						case RuntimePlatform.Android:
							if (SystemInfo.deviceModel == this.propertieses[i].deviceIdentifier)
							{
								this.propertieses[i].triggerEvent.Invoke();
							}
							break;
					}

					// An empty identifier fires for every device on the platform. On platforms
					// other than Android, a non-empty identifier never fires.
					if (this.propertieses[i].deviceIdentifier == string.Empty)
					{
						this.propertieses[i].triggerEvent.Invoke();
					}
				}
			}
		}
	}
}
