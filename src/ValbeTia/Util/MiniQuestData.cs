using System;
using UnityEngine;

namespace ValbeTia.Util
{
	[Serializable]
	public  class MiniQuestData
	{
		public int bonusType;
		public string code;
		public string tranId;
		public string name;
		public string expiryDT;
		public int expireInMinutes;
		public int messageId;

		/// <summary>
		/// Equality compares only code, and obj is cast directly, so passing an object of another
		/// type throws.
		/// </summary>
		public override bool Equals(object obj)
		{
			var comparingItem = (MiniQuestData)obj;
			var result = this.code == comparingItem.code;

			return result;
		}

		/// <summary>
		/// The hash is based on code, so equal items hash the same inside
		/// hash-based collections.
		/// </summary>
		public override int GetHashCode()
		{
			return code == null ? 0 : code.GetHashCode();
		}
	}
}
