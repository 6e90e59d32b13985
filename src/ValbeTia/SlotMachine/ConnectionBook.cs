/*
 * Holds fixed connection data for the slot game servers, keyed by GameServer: one protocol version
 * string per server, one development entry per server, and a simulator entry for only some of the
 * servers. The constructor builds all three tables fresh, so each instance owns its own
 * dictionaries and instances share nothing. The development and simulator values pack a number and
 * an address into one string separated by '|', and this class never splits them. GetGameServer
 * reads only the protocol version table and looks it up in reverse, turning a version string back
 * into the server that owns it.
 */
using System.Collections.Generic;
using UnityEngine;
using OneSGameServer;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// A plain class rather than a MonoBehaviour, so code creates it with new and it needs no scene
    /// object. Apart from construction, its only logic is the reverse version lookup. All three
    /// tables are public, mutable fields, so any holder of an instance can edit or replace them
    /// after construction.
    /// </summary>
    public class ConnectionBook 
    {
        /// <summary>
        /// Maps each of 99 servers to a version string of the form N.0.0, where each N from 1 to 99
        /// appears exactly once. For example, Kiwi maps to 10.0.0 and P042 to 42.0.0. Because the
        /// values are distinct, GetGameServer can treat a value as a unique key. New entries must
        /// keep the values distinct, or the reverse lookup becomes ambiguous.
        /// </summary>
        public Dictionary <OneSGameServer.GameServer, string> protocolVersion;
        /// <summary>
        /// Maps the same 99 servers as protocolVersion to strings of the form number, '|', base
        /// address. The numbers before the bar are not unique: 1 appears for most of the later
        /// servers, and some earlier values also repeat. So that prefix cannot identify a server on
        /// its own.
        /// </summary>
        public Dictionary <OneSGameServer.GameServer, string> devServerURL;
        /// <summary>
        /// Compile-time constant for a local endpoint on the same port as SIMULATOR_HOST. As a
        /// const, its value is copied into any assembly that references it at build time, so those
        /// callers must be rebuilt if it changes.
        /// </summary>
        public const string LOCAL_HOST = "http://localhost:16888";
        /// <summary>
        /// The host and port text that begins every simulatorUrl entry. The entries repeat it as
        /// literals instead of building on this constant, so changing this value alone leaves the
        /// dictionary's addresses unchanged.
        /// </summary>
        public const string SIMULATOR_HOST = "http://203.0.113.20:16888";
        /// <summary>
        /// Unlike the other two tables, this one covers only part of the servers: 36 entries, each
        /// with 0 before the bar. Reading a server with no entry through the indexer throws
        /// KeyNotFoundException, so code that may pass any server should use TryGetValue or
        /// ContainsKey.
        /// </summary>
        public Dictionary<OneSGameServer.GameServer, string> simulatorUrl;
        /// <summary>
        /// Fills the three tables with collection initializers, which call Add for each pair. A
        /// duplicated key in any initializer therefore throws ArgumentException while the object is
        /// being constructed, not later when the table is read. The constructor takes no parameters
        /// and reads nothing external, so every instance starts with identical contents.
        /// </summary>
        public ConnectionBook()
        {
            // The listing order here does not follow the version numbers: Nami is 14.0.0 yet is
            // listed before Ocean at 13.0.0. When reading or extending this table, go by each
            // value, not by its position. GetGameServer depends on these values, so renumbering an
            // entry changes which string resolves to that server.
            protocolVersion = new Dictionary<OneSGameServer.GameServer, string>
            {
                { OneSGameServer.GameServer.Banana, "1.0.0"},
                { OneSGameServer.GameServer.Coconut, "2.0.0"},
                { OneSGameServer.GameServer.Dragon, "3.0.0"},
                { OneSGameServer.GameServer.Egghead, "4.0.0"},
                { OneSGameServer.GameServer.Frozen, "5.0.0"},
                { OneSGameServer.GameServer.Godzilla, "6.0.0"},
                { OneSGameServer.GameServer.Huat, "7.0.0"},
                { OneSGameServer.GameServer.Intrepid, "8.0.0"},
                { OneSGameServer.GameServer.Jaunty, "9.0.0"},
                { OneSGameServer.GameServer.Kiwi, "10.0.0"},
                { OneSGameServer.GameServer.Lemon, "11.0.0"},
                { OneSGameServer.GameServer.Macho, "12.0.0"},
                { OneSGameServer.GameServer.Nami, "14.0.0"},
                { OneSGameServer.GameServer.Ocean, "13.0.0"},
                { OneSGameServer.GameServer.P015, "15.0.0"},
                { OneSGameServer.GameServer.P016, "16.0.0"},
                { OneSGameServer.GameServer.P017, "17.0.0"},
                { OneSGameServer.GameServer.P018, "18.0.0"},
                { OneSGameServer.GameServer.P019, "19.0.0"},
                { OneSGameServer.GameServer.P020, "20.0.0"},
                { OneSGameServer.GameServer.P021, "21.0.0"},
                { OneSGameServer.GameServer.P022, "22.0.0"},
                { OneSGameServer.GameServer.P023, "23.0.0"},
                { OneSGameServer.GameServer.P024, "24.0.0"},
                { OneSGameServer.GameServer.P025, "25.0.0"},
                { OneSGameServer.GameServer.P026, "26.0.0"},
                { OneSGameServer.GameServer.P027, "27.0.0"},
                { OneSGameServer.GameServer.P028, "28.0.0"},
                { OneSGameServer.GameServer.P029, "29.0.0"},
                { OneSGameServer.GameServer.P030, "30.0.0"},
                { OneSGameServer.GameServer.P031, "31.0.0"},
                { OneSGameServer.GameServer.P032, "32.0.0"},
                { OneSGameServer.GameServer.P033, "33.0.0"},
                { OneSGameServer.GameServer.P034, "34.0.0"},
                { OneSGameServer.GameServer.P035, "35.0.0"},
                { OneSGameServer.GameServer.P036, "36.0.0"},
                { OneSGameServer.GameServer.P037, "37.0.0"},
                { OneSGameServer.GameServer.P038, "38.0.0"},
                { OneSGameServer.GameServer.P039, "39.0.0"},
                { OneSGameServer.GameServer.P040, "40.0.0"},
                { OneSGameServer.GameServer.P041, "41.0.0"},
                { OneSGameServer.GameServer.P042, "42.0.0"},
                { OneSGameServer.GameServer.P043, "43.0.0"},
                { OneSGameServer.GameServer.P044, "44.0.0"},
                { OneSGameServer.GameServer.P045, "45.0.0"},
                { OneSGameServer.GameServer.P046, "46.0.0"},
                { OneSGameServer.GameServer.P047, "47.0.0"},
                { OneSGameServer.GameServer.P048, "48.0.0"},
                { OneSGameServer.GameServer.P049, "49.0.0"},
                { OneSGameServer.GameServer.P050, "50.0.0"},
                { OneSGameServer.GameServer.P051, "51.0.0"},
                { OneSGameServer.GameServer.P052, "52.0.0"},
                { OneSGameServer.GameServer.P053, "53.0.0"},
                { OneSGameServer.GameServer.P054, "54.0.0"},
                { OneSGameServer.GameServer.P055, "55.0.0"},
                { OneSGameServer.GameServer.P056, "56.0.0"},
                { OneSGameServer.GameServer.P057, "57.0.0"},
                { OneSGameServer.GameServer.P058, "58.0.0"},
                { OneSGameServer.GameServer.P059, "59.0.0"},
                { OneSGameServer.GameServer.P060, "60.0.0"},
                { OneSGameServer.GameServer.P061, "61.0.0"},
                { OneSGameServer.GameServer.P062, "62.0.0"},
                { OneSGameServer.GameServer.P063, "63.0.0"},
                { OneSGameServer.GameServer.P064, "64.0.0"},
                { OneSGameServer.GameServer.P065, "65.0.0"},
                { OneSGameServer.GameServer.P066, "66.0.0"},
                { OneSGameServer.GameServer.P067, "67.0.0"},
                { OneSGameServer.GameServer.P068, "68.0.0"},
                { OneSGameServer.GameServer.P069, "69.0.0"},
                { OneSGameServer.GameServer.P070, "70.0.0"},
                { OneSGameServer.GameServer.P071, "71.0.0"},
                { OneSGameServer.GameServer.P072, "72.0.0"},
                { OneSGameServer.GameServer.P073, "73.0.0"},
                { OneSGameServer.GameServer.P074, "74.0.0"},
                { OneSGameServer.GameServer.P075, "75.0.0"},
                { OneSGameServer.GameServer.P076, "76.0.0"},
                { OneSGameServer.GameServer.P077, "77.0.0"},
                { OneSGameServer.GameServer.P078, "78.0.0"},
                { OneSGameServer.GameServer.P079, "79.0.0"},
                { OneSGameServer.GameServer.P080, "80.0.0"},
                { OneSGameServer.GameServer.P081, "81.0.0"},
                { OneSGameServer.GameServer.P082, "82.0.0"},
                { OneSGameServer.GameServer.P083, "83.0.0"},
                { OneSGameServer.GameServer.P084, "84.0.0"},
                { OneSGameServer.GameServer.P085, "85.0.0"},
                { OneSGameServer.GameServer.P086, "86.0.0"},
                { OneSGameServer.GameServer.P087, "87.0.0"},
                { OneSGameServer.GameServer.P088, "88.0.0"},
                { OneSGameServer.GameServer.P089, "89.0.0"},
                { OneSGameServer.GameServer.P090, "90.0.0"},
                { OneSGameServer.GameServer.P091, "91.0.0"},
                { OneSGameServer.GameServer.P092, "92.0.0"},
                { OneSGameServer.GameServer.P093, "93.0.0"},
                { OneSGameServer.GameServer.P094, "94.0.0"},
                { OneSGameServer.GameServer.P095, "95.0.0"},
                { OneSGameServer.GameServer.P096, "96.0.0"},
                { OneSGameServer.GameServer.P097, "97.0.0"},
                { OneSGameServer.GameServer.P098, "98.0.0"},
                { OneSGameServer.GameServer.P099, "99.0.0"},

            };

            // Uses the same key set as protocolVersion, but the prefix before the bar varies per
            // server and follows no order. Huat has 30 while the six servers before it have 29,
            // and P023, P030, P033 and P035 carry 34 to 37 among much smaller neighbours. P016 is
            // also listed ahead of P015. Number and address stay together in one string, so a new
            // value should keep a single bar between them, like the existing entries.
            devServerURL = new Dictionary<OneSGameServer.GameServer, string>
            {
                { OneSGameServer.GameServer.Banana, "29|http://203.0.113.10:12998/SlotServerV1/SlotService.svc/"},
                { OneSGameServer.GameServer.Coconut, "29|http://203.0.113.10:13008/SlotServerV2/SlotService.svc/"},
                { OneSGameServer.GameServer.Dragon, "29|http://203.0.113.10:13018/SlotServerV3/SlotService.svc/"},
                { OneSGameServer.GameServer.Egghead, "29|http://203.0.113.10:13028/SlotServerV4/SlotService.svc/"},
                { OneSGameServer.GameServer.Frozen, "29|http://203.0.113.10:13038/SlotServerV5/SlotService.svc/"},
                { OneSGameServer.GameServer.Godzilla, "29|http://203.0.113.10:13048/SlotServerV6/SlotService.svc/"},
                { OneSGameServer.GameServer.Huat, "30|http://203.0.113.10:13058/SlotServerV7/SlotService.svc/"},
                { OneSGameServer.GameServer.Intrepid, "1|http://203.0.113.10:13068/SlotServerV8/api/"},
                { OneSGameServer.GameServer.Jaunty, "1|http://203.0.113.10:13078/SlotServerV9/api/"},
                { OneSGameServer.GameServer.Kiwi, "1|http://203.0.113.10:13088/SlotServerV10/SlotService.svc/"},
                { OneSGameServer.GameServer.Lemon, "2|http://203.0.113.10:13098/SlotServerV11/api/"},
                { OneSGameServer.GameServer.Macho, "2|http://203.0.113.10:13108/SlotServerV12/SlotService.svc/"},
                { OneSGameServer.GameServer.Nami, "3|http://203.0.113.10:13128/SlotServerV14/api/"},
                { OneSGameServer.GameServer.Ocean, "3|http://203.0.113.10:13118/SlotServerV13/SlotService.svc/"},
                { OneSGameServer.GameServer.P016, "4|http://203.0.113.10:13148/SlotServerV16/api/"},
                { OneSGameServer.GameServer.P015, "4|http://203.0.113.10:13138/SlotServerV15/SlotService.svc/"},
                { OneSGameServer.GameServer.P017, "5|http://203.0.113.10:13158/SlotServerV17/SlotService.svc/"},
                { OneSGameServer.GameServer.P018, "1|http://203.0.113.10:13168/SlotServerV18/SlotService.svc/"},
                { OneSGameServer.GameServer.P019, "6|http://203.0.113.10:13178/SlotServerV19/SlotService.svc/"},
                { OneSGameServer.GameServer.P020, "2|http://203.0.113.10:13188/SlotServerV20/SlotService.svc/"},
                { OneSGameServer.GameServer.P021, "7|http://203.0.113.10:13198/SlotServerV21/SlotService.svc/"},
                { OneSGameServer.GameServer.P022, "8|http://203.0.113.10:13208/SlotServerV22/SlotService.svc/"},
                { OneSGameServer.GameServer.P023, "34|http://203.0.113.10:13218/SlotServerV23/SlotService.svc/"},
                { OneSGameServer.GameServer.P024, "1|http://203.0.113.10:13228/SlotServerV24/SlotService.svc/"},
                { OneSGameServer.GameServer.P025, "2|http://203.0.113.10:13238/SlotServerV25/SlotService.svc/"},
                { OneSGameServer.GameServer.P026, "1|http://203.0.113.10:13248/SlotServerV26/SlotService.svc/"},
                { OneSGameServer.GameServer.P027, "3|http://203.0.113.10:13258/SlotServerV27/SlotService.svc/"},
                { OneSGameServer.GameServer.P028, "4|http://203.0.113.10:13268/SlotServerV28/SlotService.svc/"},
                { OneSGameServer.GameServer.P029, "3|http://203.0.113.10:13278/SlotServerV29/SlotService.svc/"},
                { OneSGameServer.GameServer.P030, "35|http://203.0.113.10:13288/SlotServerV30/SlotService.svc/"},
                { OneSGameServer.GameServer.P031, "5|http://203.0.113.10:13298/SlotServerV31/SlotService.svc/"},
                { OneSGameServer.GameServer.P032, "5|http://203.0.113.10:13308/SlotServerV32/SlotService.svc/"},
                { OneSGameServer.GameServer.P033, "36|http://203.0.113.10:13318/SlotServerV33/SlotService.svc/"},
                { OneSGameServer.GameServer.P034, "7|http://203.0.113.10:13328/SlotServerV34/SlotService.svc/"},
                { OneSGameServer.GameServer.P035, "37|http://203.0.113.10:13338/SlotServerV35/SlotService.svc/"},
                { OneSGameServer.GameServer.P036, "8|http://203.0.113.10:13348/SlotServerV36/SlotService.svc/"},
                { OneSGameServer.GameServer.P037, "9|http://203.0.113.10:13358/SlotServerV37/SlotService.svc/"},
                { OneSGameServer.GameServer.P038, "1|http://203.0.113.10:13368/SlotServerV38/SlotService.svc/"},
                { OneSGameServer.GameServer.P039, "1|http://203.0.113.10:13378/SlotServerV39/SlotService.svc/"},
                { OneSGameServer.GameServer.P040, "1|http://203.0.113.10:13388/SlotServerV40/SlotService.svc/"},
                { OneSGameServer.GameServer.P041, "1|http://203.0.113.10:13398/SlotServerV41/SlotService.svc/"},
                { OneSGameServer.GameServer.P042, "1|http://203.0.113.10:13408/SlotServerV42/SlotService.svc/"},
                { OneSGameServer.GameServer.P043, "1|http://203.0.113.10:13418/SlotServerV43/SlotService.svc/"},
                { OneSGameServer.GameServer.P044, "1|http://203.0.113.10:13428/SlotServerV44/SlotService.svc/"},
                { OneSGameServer.GameServer.P045, "1|http://203.0.113.10:13438/SlotServerV45/SlotService.svc/"},
                { OneSGameServer.GameServer.P046, "1|http://203.0.113.10:13448/SlotServerV46/SlotService.svc/"},
                { OneSGameServer.GameServer.P047, "1|http://203.0.113.10:13458/SlotServerV47/SlotService.svc/"},
                { OneSGameServer.GameServer.P048, "1|http://203.0.113.10:13468/SlotServerV48/SlotService.svc/"},
                { OneSGameServer.GameServer.P049, "1|http://203.0.113.10:13478/SlotServerV49/SlotService.svc/"},
                { OneSGameServer.GameServer.P050, "1|http://203.0.113.10:13488/SlotServerV50/SlotService.svc/"},
                { OneSGameServer.GameServer.P051, "1|http://203.0.113.10:13498/SlotServerV51/SlotService.svc/"},
                { OneSGameServer.GameServer.P052, "1|http://203.0.113.10:13508/SlotServerV52/SlotService.svc/"},
                { OneSGameServer.GameServer.P053, "1|http://203.0.113.10:13518/SlotServerV53/SlotService.svc/"},
                { OneSGameServer.GameServer.P054, "1|http://203.0.113.10:13528/SlotServerV54/SlotService.svc/"},
                { OneSGameServer.GameServer.P055, "1|http://203.0.113.10:13538/SlotServerV55/SlotService.svc/"},
                { OneSGameServer.GameServer.P056, "1|http://203.0.113.10:13548/SlotServerV56/SlotService.svc/"},
                { OneSGameServer.GameServer.P057, "1|http://203.0.113.10:13558/SlotServerV57/SlotService.svc/"},
                { OneSGameServer.GameServer.P058, "1|http://203.0.113.10:13568/SlotServerV58/SlotService.svc/"},
                { OneSGameServer.GameServer.P059, "1|http://203.0.113.10:13578/SlotServerV59/SlotService.svc/"},
                { OneSGameServer.GameServer.P060, "1|http://203.0.113.10:13588/SlotServerV60/SlotService.svc/"},
                { OneSGameServer.GameServer.P061, "1|http://203.0.113.10:13598/SlotServerV61/SlotService.svc/"},
                { OneSGameServer.GameServer.P062, "1|http://203.0.113.10:13608/SlotServerV62/SlotService.svc/"},
                { OneSGameServer.GameServer.P063, "1|http://203.0.113.10:13618/SlotServerV63/SlotService.svc/"},
                { OneSGameServer.GameServer.P064, "1|http://203.0.113.10:13628/SlotServerV64/SlotService.svc/"},
                { OneSGameServer.GameServer.P065, "1|http://203.0.113.10:13638/SlotServerV65/SlotService.svc/"},
                { OneSGameServer.GameServer.P066, "1|http://203.0.113.10:13648/SlotServerV66/SlotService.svc/"},
                { OneSGameServer.GameServer.P067, "1|http://203.0.113.10:13658/SlotServerV67/SlotService.svc/"},
                { OneSGameServer.GameServer.P068, "1|http://203.0.113.10:13668/SlotServerV68/SlotService.svc/"},
                { OneSGameServer.GameServer.P069, "1|http://203.0.113.10:13678/SlotServerV69/SlotService.svc/"},
                { OneSGameServer.GameServer.P070, "1|http://203.0.113.10:13688/SlotServerV70/SlotService.svc/"},
                { OneSGameServer.GameServer.P071, "1|http://203.0.113.10:13698/SlotServerV71/SlotService.svc/"},
                { OneSGameServer.GameServer.P072, "1|http://203.0.113.10:13708/SlotServerV72/SlotService.svc/"},
                { OneSGameServer.GameServer.P073, "1|http://203.0.113.10:13718/SlotServerV73/SlotService.svc/"},
                { OneSGameServer.GameServer.P074, "1|http://203.0.113.10:13728/SlotServerV74/SlotService.svc/"},
                { OneSGameServer.GameServer.P075, "1|http://203.0.113.10:13738/SlotServerV75/SlotService.svc/"},
                { OneSGameServer.GameServer.P076, "1|http://203.0.113.10:13748/SlotServerV76/SlotService.svc/"},
                { OneSGameServer.GameServer.P077, "1|http://203.0.113.10:13758/SlotServerV77/SlotService.svc/"},
                { OneSGameServer.GameServer.P078, "1|http://203.0.113.10:13768/SlotServerV78/SlotService.svc/"},
                { OneSGameServer.GameServer.P079, "1|http://203.0.113.10:13778/SlotServerV79/SlotService.svc/"},
                { OneSGameServer.GameServer.P080, "1|http://203.0.113.10:13788/SlotServerV80/SlotService.svc/"},
                { OneSGameServer.GameServer.P081, "1|http://203.0.113.10:13798/SlotServerV81/SlotService.svc/"},
                { OneSGameServer.GameServer.P082, "1|http://203.0.113.10:13808/SlotServerV82/SlotService.svc/"},
                { OneSGameServer.GameServer.P083, "1|http://203.0.113.10:13818/SlotServerV83/SlotService.svc/"},
                { OneSGameServer.GameServer.P084, "1|http://203.0.113.10:13828/SlotServerV84/SlotService.svc/"},
                { OneSGameServer.GameServer.P085, "1|http://203.0.113.10:13838/SlotServerV85/SlotService.svc/"},
                { OneSGameServer.GameServer.P086, "1|http://203.0.113.10:13848/SlotServerV86/SlotService.svc/"},
                { OneSGameServer.GameServer.P087, "1|http://203.0.113.10:13858/SlotServerV87/SlotService.svc/"},
                { OneSGameServer.GameServer.P088, "1|http://203.0.113.10:13868/SlotServerV88/SlotService.svc/"},
                { OneSGameServer.GameServer.P089, "1|http://203.0.113.10:13878/SlotServerV89/SlotService.svc/"},
                { OneSGameServer.GameServer.P090, "1|http://203.0.113.10:13888/SlotServerV90/SlotService.svc/"},
                { OneSGameServer.GameServer.P091, "1|http://203.0.113.10:13898/SlotServerV91/SlotService.svc/"},
                { OneSGameServer.GameServer.P092, "1|http://203.0.113.10:13908/SlotServerV92/SlotService.svc/"},
                { OneSGameServer.GameServer.P093, "1|http://203.0.113.10:13918/SlotServerV93/SlotService.svc/"},
                { OneSGameServer.GameServer.P094, "1|http://203.0.113.10:13928/SlotServerV94/SlotService.svc/"},
                { OneSGameServer.GameServer.P095, "1|http://203.0.113.10:13938/SlotServerV95/SlotService.svc/"},
                { OneSGameServer.GameServer.P096, "1|http://203.0.113.10:13948/SlotServerV96/SlotService.svc/"},
                { OneSGameServer.GameServer.P097, "1|http://203.0.113.10:13958/SlotServerV97/SlotService.svc/"},
                { OneSGameServer.GameServer.P098, "1|http://203.0.113.10:13968/SlotServerV98/SlotService.svc/"},
                { OneSGameServer.GameServer.P099, "1|http://203.0.113.10:13978/SlotServerV99/SlotService.svc/"},
            };

            // Has no entry for Banana through Frozen. Of the numbered servers, only P015 to P031,
            // P035, P038, P040, P054, P055, P057 and P059 to P062 appear. Adding a server here
            // does not need a matching change in the other two tables, because this class never
            // cross-checks their key sets.
            simulatorUrl = new Dictionary<OneSGameServer.GameServer, string>
            {
                {OneSGameServer.GameServer.Godzilla, "0|http://203.0.113.20:16888/p006/"},
                {OneSGameServer.GameServer.Huat, "0|http://203.0.113.20:16888/p007/"},
                {OneSGameServer.GameServer.Intrepid, "0|http://203.0.113.20:16888/p008/"},
                {OneSGameServer.GameServer.Jaunty, "0|http://203.0.113.20:16888/p009/"},
                {OneSGameServer.GameServer.Kiwi, "0|http://203.0.113.20:16888/p010/"},
                {OneSGameServer.GameServer.Lemon, "0|http://203.0.113.20:16888/p011/"},
                {OneSGameServer.GameServer.Macho, "0|http://203.0.113.20:16888/p012/"},
                {OneSGameServer.GameServer.Nami, "0|http://203.0.113.20:16888/p014/"},
                {OneSGameServer.GameServer.Ocean, "0|http://203.0.113.20:16888/p013/"},
                {OneSGameServer.GameServer.P015, "0|http://203.0.113.20:16888/p015/"},
                {OneSGameServer.GameServer.P016, "0|http://203.0.113.20:16888/p016/"},
                {OneSGameServer.GameServer.P017, "0|http://203.0.113.20:16888/p017/"},
                {OneSGameServer.GameServer.P018, "0|http://203.0.113.20:16888/p018/"},
                {OneSGameServer.GameServer.P019, "0|http://203.0.113.20:16888/p019/"},
                {OneSGameServer.GameServer.P020, "0|http://203.0.113.20:16888/p020/"},
                {OneSGameServer.GameServer.P021, "0|http://203.0.113.20:16888/p021/"},
                {OneSGameServer.GameServer.P022, "0|http://203.0.113.20:16888/p022/"},
                {OneSGameServer.GameServer.P023, "0|http://203.0.113.20:16888/p023/"},
                {OneSGameServer.GameServer.P024, "0|http://203.0.113.20:16888/p024/"},
                {OneSGameServer.GameServer.P025, "0|http://203.0.113.20:16888/p025/"},
                {OneSGameServer.GameServer.P026, "0|http://203.0.113.20:16888/p026/"},
                {OneSGameServer.GameServer.P027, "0|http://203.0.113.20:16888/p027/"},
                {OneSGameServer.GameServer.P028, "0|http://203.0.113.20:16888/p028/"},
                {OneSGameServer.GameServer.P029, "0|http://203.0.113.20:16888/p029/"},
                {OneSGameServer.GameServer.P030, "0|http://203.0.113.20:16888/p030/"},
                {OneSGameServer.GameServer.P031, "0|http://203.0.113.20:16888/p031/"},
                {OneSGameServer.GameServer.P035, "0|http://203.0.113.20:16888/p035/"},
                {OneSGameServer.GameServer.P038, "0|http://203.0.113.20:16888/p038/"},
                {OneSGameServer.GameServer.P040, "0|http://203.0.113.20:16888/p040/"},
                {OneSGameServer.GameServer.P054, "0|http://203.0.113.20:16888/p054/"},
                {OneSGameServer.GameServer.P055, "0|http://203.0.113.20:16888/p055/"},
                {OneSGameServer.GameServer.P057, "0|http://203.0.113.20:16888/p057/"},
                {OneSGameServer.GameServer.P059, "0|http://203.0.113.20:16888/p059/"},
                {OneSGameServer.GameServer.P060, "0|http://203.0.113.20:16888/p060/"},
                {OneSGameServer.GameServer.P061, "0|http://203.0.113.20:16888/p061/"},
                {OneSGameServer.GameServer.P062, "0|http://203.0.113.20:16888/p062/"}
            };
        }
 
        /// <summary>
        /// Reverse lookup from a protocol version string to its server. It scans protocolVersion
        /// and returns the first key whose value equals pvString exactly, using ordinal,
        /// case-sensitive comparison. Tracing "42.0.0": the loop skips keys until it reaches P042,
        /// whose value matches, and returns P042. By contrast, "42.0" or " 42.0.0" matches nothing
        /// and takes the fallback. A null or empty argument never equals a stored value, so it also
        /// ends in the logged error and the Banana result.
        /// </summary>
        public GameServer GetGameServer(string pvString)
        {
            // Walks the keys and indexes back into the dictionary for each one, so the cost grows
            // linearly with the number of servers. There is no value-to-key index, so a caller
            // doing frequent lookups pays this scan every time.
            var keys = protocolVersion.Keys;
            // Dictionary enumeration order is not guaranteed. That only matters if two servers
            // ever share a version string; with the current distinct values, the result is the
            // same whatever order the keys arrive in.
            foreach (var key in keys)
            {
                // String == compares content, not references, so a version string built at run
                // time still matches the literal stored in the constructor.
                if (protocolVersion[key] == pvString)
                {
                    // Returning from inside the foreach ends the scan at the first match, and the
                    // loop disposes its enumerator as it exits.
                    return key;
                }
            }
            // The miss is reported only through the Unity console. No exception is thrown, so
            // execution continues into the fallback return.
            Debug.LogError("Couldn't Find the matching game server for protocolVersion:" + pvString);
            // Fallback on a miss. Banana is also the genuine match for 1.0.0, so the return value
            // alone cannot tell a caller whether the lookup failed. Only the logged error marks
            // the difference.
            return GameServer.Banana;
        }
    }
}
