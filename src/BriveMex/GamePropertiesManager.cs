/*
 * Holds one game's connection settings and turns them into the operator id and server URL that the
 * DEV and SIMULATOR environments need. InitCurrentGameProperties must run first: it maps a
 * protocol-version string to a GameServer through the nested ConnectionBook, stores the
 * credentials and environment, and forwards the environment to ValbeTiaGameManager.
 * ProcessTestEnviromentData and getProtocolVersion then read the stored server and environment and
 * look values up in the ConnectionBook tables, which are all keyed by GameServer. Callers usually
 * share one set of settings through the static Instance.
 */
using System.Collections.Generic;
using UnityEngine;
using OneSGameServer;

namespace BriveMex
{
	public class GamePropertiesManager
	{
		/// <summary>
		/// Resolved by InitCurrentGameProperties and used as the key for every ConnectionBook
		/// lookup, so all later URLs and versions follow whichever server the protocol string
		/// matched.
		/// </summary>
		private GameServer server;
		/// <summary>
		/// Selects the branch taken in ProcessTestEnviromentData; it is written only by
		/// InitCurrentGameProperties.
		/// </summary>
		private Configuration.Environment environment;
		/// <summary>
		/// These three values are stored unchanged at initialization and copied back out to callers
		/// by ProcessTestEnviromentData.
		/// </summary>
		private string gameId;
		private string username;
		private string password;
		/// <summary>
		/// Created by a static field initializer, so the shared object exists before any call, but
		/// its fields stay unset until InitCurrentGameProperties is called on it.
		/// </summary>
		public static GamePropertiesManager Instance = new GamePropertiesManager();
		/// <summary>
		/// Each GamePropertiesManager builds its own ConnectionBook, and that constructor fills all
		/// three lookup tables.
		/// </summary>
		ConnectionBook connectionBook = new ConnectionBook();


		/// <summary>
		/// This should be the first Initialize to establish the GameProperties of this Game.
		/// For the rest of InitActionProcess is to Update status of this Game.
		/// </summary>
		public void InitCurrentGameProperties(string _protocol, Configuration.Environment _env, string _username, string _password, string _gameId)
		{
			// An unmatched protocol string does not throw here: GetGameServer logs an error and
			// returns Banana, so a string such as "3.0" leaves the game using Banana's version and
			// URLs.
			this.server = connectionBook.GetGameServer(_protocol);
			this.username = _username;
			this.password = _password;
			this.gameId = _gameId;
			this.environment = _env;
			// Runs after the environment field is stored, so the singleton receives the same value
			// that later drives the switch in ProcessTestEnviromentData.
			Singleton<ValbeTiaGameManager>.Instance.AssignEnvironmentCode(environment);
		}


		/// <summary>
		/// Fills the caller's variables by reference. Username, password and gameId are always
		/// overwritten with the stored values. _opId and _gameUrl change only for DEV and
		/// SIMULATOR, or when a lookup fails, so under UAT, PROD and UNASSIGNED they keep whatever
		/// the caller passed in.
		/// </summary>
		public void ProcessTestEnviromentData(ref string _username, ref string _password, ref string _gameUrl, ref string _opId, ref string _gameId)
		{
			_username = this.username;
			_password = this.password;
			_gameId = this.gameId;

			// Only KeyNotFoundException from the table lookups is caught. An entry with no '|'
			// would split into one element, and the resulting IndexOutOfRangeException would
			// propagate to the caller.
			try
			{
				switch (environment)
				{
					case Configuration.Environment.UAT:
					case Configuration.Environment.PROD:
					case Configuration.Environment.UNASSIGNED:
						break;
					// DEV entries have the form "opId|url". For example, the P038 entry splits
					// into "1" and its SlotServerV38 URL, giving _opId "1". If the server has no
					// entry, the lookup throws before either reference is written.
					case Configuration.Environment.DEV:
						var devURL = connectionBook.devServerURL[this.server].Split('|');
						_opId = devURL[0];
						_gameUrl = devURL[1];
						break;
					// The simulator entry's own prefix is ignored: _opId is forced to "0" and only
					// the URL half is used. Servers with no simulator entry, such as Banana or
					// P032, land in the catch below.
					case Configuration.Environment.SIMULATOR:
						var simURL = connectionBook.simulatorUrl[this.server].Split('|');
						_opId = "0";
						_gameUrl = simURL[1];
						break;
				}

			}
			catch (System.Collections.Generic.KeyNotFoundException e)
			{
				Debug.LogError("We couldn't find the url entry for key:<color=red>[ " + server + " ]</color>, probably was forgotten to add here in DEV/UAT/Simulator URL section.." + e.StackTrace);
				// Clears only the URL. _opId keeps its incoming value because the failed lookup
				// throws before _opId is assigned, so callers can detect the miss by checking
				// _gameUrl for an empty string.
				_gameUrl = string.Empty;
			}
		}


		/// <summary>
		/// Reads the version for the stored server directly from the table. After initialization
		/// this lookup cannot miss, because GetGameServer returns either a matching key of
		/// protocolVersion or Banana, which is also a key.
		/// </summary>
		public string getProtocolVersion()
		{
			return connectionBook.protocolVersion[server];
		}


		/// <summary>
		/// Fixed lookup tables per GameServer, built in the constructor: protocol-version strings,
		/// and "opId|url" pairs for DEV and for the simulator. GetGameServer reads the version
		/// table in reverse, from string to server.
		/// </summary>
		internal class ConnectionBook
		{
			/// <summary>
			/// Every version string in this table is distinct. GetGameServer depends on that, so
			/// one version string resolves to exactly one server whatever the key enumeration
			/// order.
			/// </summary>
			public Dictionary<GameServer, string> protocolVersion;
			/// <summary>
			/// Holds an entry for every key of protocolVersion, so the DEV branch succeeds for any
			/// server that GetGameServer can return.
			/// </summary>
			public Dictionary<GameServer, string> devServerURL;
			public const string LOCAL_HOST = "http://localhost:16888";
			public const string SIMULATOR_HOST = "http://172.18.9.76:16888";
			/// <summary>
			/// Covers only part of the servers. It has no entry for Banana through Frozen and, from
			/// P032 onward, only scattered entries such as P035, P038, P040 and P054. A missing
			/// server makes the SIMULATOR branch fall into the KeyNotFoundException handler.
			/// </summary>
			public Dictionary<GameServer, string> simulatorUrl;


			public ConnectionBook()
			{
				// Lookups compare against these strings exactly, so a caller's protocol string
				// must match one of them character for character, for example "12.0.0" for Macho.
				protocolVersion = new Dictionary<GameServer, string>()
				{
					{GameServer.Banana,"1.0.0" },
					{GameServer.Coconut,"2.0.0" },
					{GameServer.Dragon,"3.0.0" },
					{GameServer.Egghead,"4.0.0" },
					{GameServer.Frozen,"5.0.0" },
					{GameServer.Godzilla,"6.0.0" },
					{GameServer.Huat,"7.0.0" },
					{GameServer.Intrepid,"8.0.0" },
					{GameServer.Jaunty,"9.0.0" },
					{GameServer.Kiwi,"10.0.0" },
					{GameServer.Lemon,"11.0.0" },
					{GameServer.Macho,"12.0.0" },
					{GameServer.Nami,"14.0.0" },
					{GameServer.Ocean,"13.0.0" },
					{GameServer.P015,"15.0.0" },
					{GameServer.P016,"16.0.0" },
					{GameServer.P017,"17.0.0" },
					{GameServer.P018,"18.0.0" },
					{GameServer.P019,"19.0.0" },
					{GameServer.P020,"20.0.0" },
					{GameServer.P021,"21.0.0" },
					{GameServer.P022,"22.0.0" },
					{GameServer.P023,"23.0.0" },
					{GameServer.P024,"24.0.0" },
					{GameServer.P025,"25.0.0" },
					{GameServer.P026,"26.0.0" },
					{GameServer.P027,"27.0.0" },
					{GameServer.P028,"28.0.0" },
					{GameServer.P029,"29.0.0" },
					{GameServer.P030,"30.0.0" },
					{GameServer.P031,"31.0.0" },
					{GameServer.P032,"32.0.0" },
					{GameServer.P033,"33.0.0" },
					{GameServer.P034,"34.0.0" },
					{GameServer.P035,"35.0.0" },
					{GameServer.P036,"36.0.0" },
					{GameServer.P037,"37.0.0" },
					{GameServer.P038,"38.0.0" },
					{GameServer.P039,"39.0.0" },
					{GameServer.P040,"40.0.0" },
					{GameServer.P041,"41.0.0" },
					{GameServer.P042,"42.0.0" },
					{GameServer.P043,"43.0.0" },
					{GameServer.P044,"44.0.0" },
					{GameServer.P045,"45.0.0" },
					{GameServer.P046,"46.0.0" },
					{GameServer.P047,"47.0.0" },
					{GameServer.P048,"48.0.0" },
					{GameServer.P049,"49.0.0" },
					{GameServer.P050,"50.0.0" },
					{GameServer.P051,"51.0.0" },
					{GameServer.P052,"52.0.0" },
					{GameServer.P053,"53.0.0" },
					{GameServer.P054,"54.0.0" },
					{GameServer.P055,"55.0.0" },
					{GameServer.P056,"56.0.0" },
					{GameServer.P057,"57.0.0" },
					{GameServer.P058,"58.0.0" },
					{GameServer.P059,"59.0.0" },
					{GameServer.P060,"60.0.0" },
					{GameServer.P061,"61.0.0" },
					{GameServer.P062,"62.0.0" },
					{GameServer.P063,"63.0.0" },
					{GameServer.P064,"64.0.0" },
					{GameServer.P065,"65.0.0" },
					{GameServer.P066,"66.0.0" },
					{GameServer.P067,"67.0.0" },
					{GameServer.P068,"68.0.0" },
					{GameServer.P069,"69.0.0" },
					{GameServer.P070,"70.0.0" },
					{GameServer.P071,"71.0.0" },
					{GameServer.P072,"72.0.0" },
					{GameServer.P073,"73.0.0" },
					{GameServer.P074,"74.0.0" },
					{GameServer.P075,"75.0.0" },
					{GameServer.P076,"76.0.0" },
					{GameServer.P077,"77.0.0" },
					{GameServer.P078,"78.0.0" },
					{GameServer.P079,"79.0.0" },
					{GameServer.P080,"80.0.0" },
					{GameServer.P081,"81.0.0" },
					{GameServer.P082,"82.0.0" },
					{GameServer.P083,"83.0.0" },
					{GameServer.P084,"84.0.0" },
					{GameServer.P085,"85.0.0" },
					{GameServer.P086,"86.0.0" },
					{GameServer.P087,"87.0.0" },
					{GameServer.P088,"88.0.0" },
					{GameServer.P089,"89.0.0" },
					{GameServer.P090,"90.0.0" },
					{GameServer.P091,"91.0.0" },
					{GameServer.P092,"92.0.0" },
					{GameServer.P093,"93.0.0" },
					{GameServer.P094,"94.0.0" },
					{GameServer.P095,"95.0.0" },
					{GameServer.P096,"96.0.0" },
					{GameServer.P097,"97.0.0" },
					{GameServer.P098,"98.0.0" },
					{GameServer.P099,"99.0.0" },
				};

				// Each value is split on '|' by ProcessTestEnviromentData: index 0 becomes the
				// operator id and index 1 becomes the game URL, so both halves must be present.
				devServerURL = new Dictionary<GameServer, string>()
				{
					{GameServer.Banana,"29|http://172.18.5.89:12998/SlotServerV1/SlotService.svc/"},
					{GameServer.Coconut,"29|http://172.18.5.89:13008/SlotServerV2/SlotService.svc/"},
					{GameServer.Dragon,"29|http://172.18.5.89:13018/SlotServerV3/SlotService.svc/"},
					{GameServer.Egghead,"29|http://172.18.5.89:13028/SlotServerV4/SlotService.svc/"},
					{GameServer.Frozen,"29|http://172.18.5.89:13038/SlotServerV5/SlotService.svc/"},
					{GameServer.Godzilla,"29|http://172.18.5.89:13048/SlotServerV6/SlotService.svc/"},
					{GameServer.Huat,"30|http://172.18.5.89:13058/SlotServerV7/SlotService.svc/"},
					{GameServer.Intrepid,"1|http://172.18.5.89:13068/SlotServerV8/api/"},
					{GameServer.Jaunty,"1|http://172.18.5.89:13078/SlotServerV9/api/"},
					{GameServer.Kiwi,"1|http://172.18.5.89:13088/SlotServerV10/SlotService.svc/"},
					{GameServer.Lemon,"2|http://172.18.5.89:13098/SlotServerV11/api/"},
					{GameServer.Macho,"2|http://172.18.5.89:13108/SlotServerV12/SlotService.svc/"},
					{GameServer.Nami,"3|http://172.18.5.89:13128/SlotServerV14/api/"},
					{GameServer.Ocean,"3|http://172.18.5.89:13118/SlotServerV13/SlotService.svc/"},
					{GameServer.P016,"4|http://172.18.5.89:13148/SlotServerV16/api/"},
					{GameServer.P015,"4|http://172.18.5.89:13138/SlotServerV15/SlotService.svc/"},
					{GameServer.P017,"5|http://172.18.5.89:13158/SlotServerV17/SlotService.svc/"},
					{GameServer.P018,"1|http://172.18.5.89:13168/SlotServerV18/SlotService.svc/"},
					{GameServer.P019,"6|http://172.18.5.89:13178/SlotServerV19/SlotService.svc/"},
					{GameServer.P020,"2|http://172.18.5.89:13188/SlotServerV20/SlotService.svc/"},
					{GameServer.P021,"7|http://172.18.5.89:13198/SlotServerV21/SlotService.svc/"},
					{GameServer.P022,"8|http://172.18.5.89:13208/SlotServerV22/SlotService.svc/"},
					{GameServer.P023,"34|http://172.18.5.89:13218/SlotServerV23/SlotService.svc/"},
					{GameServer.P024,"1|http://172.18.5.89:13228/SlotServerV24/SlotService.svc/"},
					{GameServer.P025,"2|http://172.18.5.89:13238/SlotServerV25/SlotService.svc/"},
					{GameServer.P026,"1|http://172.18.5.89:13248/SlotServerV26/SlotService.svc/"},
					{GameServer.P027,"3|http://172.18.5.89:13258/SlotServerV27/SlotService.svc/"},
					{GameServer.P028,"4|http://172.18.5.89:13268/SlotServerV28/SlotService.svc/"},
					{GameServer.P029,"3|http://172.18.5.89:13278/SlotServerV29/SlotService.svc/"},
					{GameServer.P030,"35|http://172.18.5.89:13288/SlotServerV30/SlotService.svc/"},
					{GameServer.P031,"5|http://172.18.5.89:13298/SlotServerV31/SlotService.svc/"},
					{GameServer.P032,"5|http://172.18.5.89:13308/SlotServerV32/SlotService.svc/"},
					{GameServer.P033,"36|http://172.18.5.89:13318/SlotServerV33/SlotService.svc/"},
					{GameServer.P034,"7|http://172.18.5.89:13328/SlotServerV34/SlotService.svc/"},
					{GameServer.P035,"37|http://172.18.5.89:13338/SlotServerV35/SlotService.svc/"},
					{GameServer.P036,"8|http://172.18.5.89:13348/SlotServerV36/SlotService.svc/"},
					{GameServer.P037,"9|http://172.18.5.89:13358/SlotServerV37/SlotService.svc/"},

					{GameServer.P038,"1|http://172.18.5.89:13368/SlotServerV38/SlotService.svc/"},
					{GameServer.P039,"1|http://172.18.5.89:13378/SlotServerV39/SlotService.svc/"},
					{GameServer.P040,"1|http://172.18.5.89:13388/SlotServerV40/SlotService.svc/"},
					{GameServer.P041,"1|http://172.18.5.89:13398/SlotServerV41/SlotService.svc/"},
					{GameServer.P042,"1|http://172.18.5.89:13408/SlotServerV42/SlotService.svc/"},
					{GameServer.P043,"1|http://172.18.5.89:13418/SlotServerV43/SlotService.svc/"},
					{GameServer.P044,"1|http://172.18.5.89:13428/SlotServerV44/SlotService.svc/"},
					{GameServer.P045,"1|http://172.18.5.89:13438/SlotServerV45/SlotService.svc/"},
					{GameServer.P046,"1|http://172.18.5.89:13448/SlotServerV46/SlotService.svc/"},
					{GameServer.P047,"1|http://172.18.5.89:13458/SlotServerV47/SlotService.svc/"},
					{GameServer.P048,"1|http://172.18.5.89:13468/SlotServerV48/SlotService.svc/"},
					{GameServer.P049,"1|http://172.18.5.89:13478/SlotServerV49/SlotService.svc/"},
					{GameServer.P050,"1|http://172.18.5.89:13488/SlotServerV50/SlotService.svc/"},
					{GameServer.P051,"1|http://172.18.5.89:13498/SlotServerV51/SlotService.svc/"},
					{GameServer.P052,"1|http://172.18.5.89:13508/SlotServerV52/SlotService.svc/"},
					{GameServer.P053,"1|http://172.18.5.89:13518/SlotServerV53/SlotService.svc/"},
					{GameServer.P054,"1|http://172.18.5.89:13528/SlotServerV54/SlotService.svc/"},
					{GameServer.P055,"1|http://172.18.5.89:13538/SlotServerV55/SlotService.svc/"},
					{GameServer.P056,"1|http://172.18.5.89:13548/SlotServerV56/SlotService.svc/"},
					{GameServer.P057,"1|http://172.18.5.89:13558/SlotServerV57/SlotService.svc/"},
					{GameServer.P058,"1|http://172.18.5.89:13568/SlotServerV58/SlotService.svc/"},
					{GameServer.P059,"1|http://172.18.5.89:13578/SlotServerV59/SlotService.svc/"},
					{GameServer.P060,"1|http://172.18.5.89:13588/SlotServerV60/SlotService.svc/"},
					{GameServer.P061,"1|http://172.18.5.89:13598/SlotServerV61/SlotService.svc/"},
					{GameServer.P062,"1|http://172.18.5.89:13608/SlotServerV62/SlotService.svc/"},
					{GameServer.P063,"1|http://172.18.5.89:13618/SlotServerV63/SlotService.svc/"},
					{GameServer.P064,"1|http://172.18.5.89:13628/SlotServerV64/SlotService.svc/"},
					{GameServer.P065,"1|http://172.18.5.89:13638/SlotServerV65/SlotService.svc/"},
					{GameServer.P066,"1|http://172.18.5.89:13648/SlotServerV66/SlotService.svc/"},
					{GameServer.P067,"1|http://172.18.5.89:13658/SlotServerV67/SlotService.svc/"},
					{GameServer.P068,"1|http://172.18.5.89:13668/SlotServerV68/SlotService.svc/"},
					{GameServer.P069,"1|http://172.18.5.89:13678/SlotServerV69/SlotService.svc/"},
					{GameServer.P070,"1|http://172.18.5.89:13688/SlotServerV70/SlotService.svc/"},
					{GameServer.P071,"1|http://172.18.5.89:13698/SlotServerV71/SlotService.svc/"},
					{GameServer.P072,"1|http://172.18.5.89:13708/SlotServerV72/SlotService.svc/"},
					{GameServer.P073,"1|http://172.18.5.89:13718/SlotServerV73/SlotService.svc/"},
					{GameServer.P074,"1|http://172.18.5.89:13728/SlotServerV74/SlotService.svc/"},
					{GameServer.P075,"1|http://172.18.5.89:13738/SlotServerV75/SlotService.svc/"},
					{GameServer.P076,"1|http://172.18.5.89:13748/SlotServerV76/SlotService.svc/"},
					{GameServer.P077,"1|http://172.18.5.89:13758/SlotServerV77/SlotService.svc/"},
					{GameServer.P078,"1|http://172.18.5.89:13768/SlotServerV78/SlotService.svc/"},
					{GameServer.P079,"1|http://172.18.5.89:13778/SlotServerV79/SlotService.svc/"},
					{GameServer.P080,"1|http://172.18.5.89:13788/SlotServerV80/SlotService.svc/"},
					{GameServer.P081,"1|http://172.18.5.89:13798/SlotServerV81/SlotService.svc/"},
					{GameServer.P082,"1|http://172.18.5.89:13808/SlotServerV82/SlotService.svc/"},
					{GameServer.P083,"1|http://172.18.5.89:13818/SlotServerV83/SlotService.svc/"},
					{GameServer.P084,"1|http://172.18.5.89:13828/SlotServerV84/SlotService.svc/"},
					{GameServer.P085,"1|http://172.18.5.89:13838/SlotServerV85/SlotService.svc/"},
					{GameServer.P086,"1|http://172.18.5.89:13848/SlotServerV86/SlotService.svc/"},
					{GameServer.P087,"1|http://172.18.5.89:13858/SlotServerV87/SlotService.svc/"},
					{GameServer.P088,"1|http://172.18.5.89:13868/SlotServerV88/SlotService.svc/"},
					{GameServer.P089,"1|http://172.18.5.89:13878/SlotServerV89/SlotService.svc/"},
					{GameServer.P090,"1|http://172.18.5.89:13888/SlotServerV90/SlotService.svc/"},
					{GameServer.P091,"1|http://172.18.5.89:13898/SlotServerV91/SlotService.svc/"},
					{GameServer.P092,"1|http://172.18.5.89:13908/SlotServerV92/SlotService.svc/"},
					{GameServer.P093,"1|http://172.18.5.89:13918/SlotServerV93/SlotService.svc/"},
					{GameServer.P094,"1|http://172.18.5.89:13928/SlotServerV94/SlotService.svc/"},
					{GameServer.P095,"1|http://172.18.5.89:13938/SlotServerV95/SlotService.svc/"},
					{GameServer.P096,"1|http://172.18.5.89:13948/SlotServerV96/SlotService.svc/"},
					{GameServer.P097,"1|http://172.18.5.89:13958/SlotServerV97/SlotService.svc/"},
					{GameServer.P098,"1|http://172.18.5.89:13968/SlotServerV98/SlotService.svc/"},
					{GameServer.P099,"1|http://172.18.5.89:13978/SlotServerV99/SlotService.svc/"},
				};

				// Uses the same "prefix|url" layout as the DEV table, but only index 1 is read.
				// The operator id is fixed to "0" by the caller.
				simulatorUrl = new Dictionary<GameServer, string>()
				{
					{GameServer.Godzilla,"0|http://172.18.9.76:16888/p006/" },
					{GameServer.Huat,"0|http://172.18.9.76:16888/p007/" },
					{GameServer.Intrepid,"0|http://172.18.9.76:16888/p008/" },
					{GameServer.Jaunty,"0|http://172.18.9.76:16888/p009/" },
					{GameServer.Kiwi,"0|http://172.18.9.76:16888/p010/" },
					{GameServer.Lemon,"0|http://172.18.9.76:16888/p011/" },
					{GameServer.Macho,"0|http://172.18.9.76:16888/p012/" },
					{GameServer.Nami,"0|http://172.18.9.76:16888/p014/" },
					{GameServer.Ocean,"0|http://172.18.9.76:16888/p013/" },
					{GameServer.P015,"0|http://172.18.9.76:16888/p015/" },
					{GameServer.P016,"0|http://172.18.9.76:16888/p016/" },
					{GameServer.P017,"0|http://172.18.9.76:16888/p017/" },
					{GameServer.P018,"0|http://172.18.9.76:16888/p018/" },
					{GameServer.P019,"0|http://172.18.9.76:16888/p019/" },
					{GameServer.P020,"0|http://172.18.9.76:16888/p020/" },
					{GameServer.P021,"0|http://172.18.9.76:16888/p021/" },
					{GameServer.P022,"0|http://172.18.9.76:16888/p022/" },
					{GameServer.P023,"0|http://172.18.9.76:16888/p023/" },
					{GameServer.P024,"0|http://172.18.9.76:16888/p024/" },
					{GameServer.P025,"0|http://172.18.9.76:16888/p025/" },
					{GameServer.P026,"0|http://172.18.9.76:16888/p026/" },
					{GameServer.P027,"0|http://172.18.9.76:16888/p027/" },
					{GameServer.P028,"0|http://172.18.9.76:16888/p028/" },
					{GameServer.P029,"0|http://172.18.9.76:16888/p029/" },
					{GameServer.P030,"0|http://172.18.9.76:16888/p030/" },
					{GameServer.P031,"0|http://172.18.9.76:16888/p031/" },
					{GameServer.P035,"0|http://172.18.9.76:16888/p035/" },
					{GameServer.P038,"0|http://172.18.9.76:16888/p038/" },
					{GameServer.P040,"0|http://172.18.9.76:16888/p040/" },
					{GameServer.P054,"0|http://172.18.9.76:16888/p054/" },
					{GameServer.P055,"0|http://172.18.9.76:16888/p055/" },
					{GameServer.P057,"0|http://172.18.9.76:16888/p057/" },
					{GameServer.P059,"0|http://172.18.9.76:16888/p059/" },
					{GameServer.P060,"0|http://172.18.9.76:16888/p060/" },
					{GameServer.P061,"0|http://172.18.9.76:16888/p061/" },
					{GameServer.P062,"0|http://172.18.9.76:16888/p062/" },

				};
			}

			/// <summary>
			/// Performs a linear reverse lookup over every key, using exact, case-sensitive string
			/// equality. For example, "3.0.0" returns Dragon, while "3.0", "v3.0.0" or null matches
			/// nothing and reaches the fallback.
			/// </summary>
			public GameServer GetGameServer(string pvString)
			{
				foreach (GameServer key in protocolVersion.Keys)
				{
					if (protocolVersion[key] == pvString)
					{
						return key;
					}
				}
				Debug.LogError("Couldn't Find the matching game server for protocolVersion:" + pvString);
				// Falls back to Banana instead of throwing. A misspelled version therefore keeps
				// running against Banana's version and DEV URL, with only the log line above as a
				// trace.
				return GameServer.Banana;
			}

		}//End class ConnectionBook
	}
}
