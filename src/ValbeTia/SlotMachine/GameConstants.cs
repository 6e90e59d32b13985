/*
 * Groups the game's shared codes as constants in nested classes: game modes, symbol ids, jackpot
 * tiers and the names of sound volume parameters. They are compile-time constants with no behavior
 * of their own.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine {
	
	public class GameConstants
	{
		/// <summary>
		/// Modes are plain int codes from 0 to 4, so nothing in the type limits a variable to this
		/// set.
		/// </summary>
		public class GameMode {
			public const int NORMAL = 0;
			public const int FREE_SPIN = 1;
            public const int BONUS = 2;
            public const int JACKPOT = 3;
            public const int PRE_FREE_SPIN = 4;
        }

		/// <summary>
		/// Ids are grouped by hundreds: minor card symbols are 101 to 105, major symbols 201 to
		/// 205, and wild stacks 301 to 303.
		/// </summary>
		public class Symbol {
			public const int WILD = 1;
			public const int FREESPIN = 2;
            public const int BONUS = 3;
            public const int RETRIGGER = 23;

			public const int EXPANDING_WILD = 801301;
			public const int STICKY_WILD = 61;
			public const int SCATTER = 4;
			public const int DRAGON_WILD = 8021;
			public const int EXTRA_WILD = 4;
			public const int JACKPOT = 5;
			public const int MINOR_A = 101;
			public const int MINOR_K = 102;
			public const int MINOR_Q = 103;
			public const int MINOR_J = 104;
			public const int MINOR_10 = 105;
			public const int MAJOR_201 = 201;
			public const int MAJOR_202 = 202;
			public const int MAJOR_203 = 203;
			public const int MAJOR_204 = 204;
			public const int MAJOR_205 = 205;
			public const int WILD_STACK_1 = 301;
			public const int WILD_STACK_2 = 302;
			public const int WILD_STACK_3 = 303;
		}

		/// <summary>
		/// Tiers run from GRAND at 0 down to MINI at 3, with BONUS at 4.
		/// </summary>
		public class Jackpot {
			public const int GRAND = 0;
			public const int MAJOR = 1;
			public const int MINOR = 2;
			public const int MINI = 3;
            public const int BONUS = 4;
        }

		/// <summary>
		/// String names for the volume parameters, one each for background music in and out of
		/// spins, effects, special sounds and wins.
		/// </summary>
		public class SoundEnum {
			public const string PARAM_VOL_BGM_INSPIN = "volumeBGMInSpin";
			public const string PARAM_VOL_BGM = "volumeBGM";
			public const string PARAM_VOL_SFX = "volumeSfx";
			public const string PARAM_VOL_SPECIAL = "volumeSpecial";
			public const string PARAM_VOL_WIN = "volumeWin";
		}
	}
}
