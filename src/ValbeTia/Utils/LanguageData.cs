/*
 * Carries a flat set of named text strings plus a LocaleCode tag, and localeCodeId exposes that
 * tag as its integer value. The fields are grouped by topic and under room-number headings, but
 * the class holds no lookup, fallback or loading logic. Each text is read directly by its field
 * name and stays null until something assigns it. A new text needs a new field, because there is
 * no collection or dictionary to extend.
 */
namespace ValbeTia.Utils
{
    /// <summary>
    /// Every text is a public field, while localeCode is a property. A field-based serializer such
    /// as Unity's JsonUtility reads and writes public fields but skips properties, so under such a
    /// serializer every text would round-trip and localeCode would not.
    /// </summary>
    public class LanguageData
    {
        /// <summary>
        /// The ac_0001 prefix is part of each bet panel, help and error field name below, so
        /// anything that matches texts to fields by name must include it exactly.
        /// </summary>
        public string ac_0001_BetPanel_round;

        /// <summary>
        /// The help pages differ in size. Help1 has one options field and two descriptions, Help2 a
        /// title and one description, and Help3 a bonus heading and four descriptions. Each page is
        /// read through its own fixed field names, not by index.
        /// </summary>
        public string ac_0001_Help1_BetOptions;
        public string ac_0001_Help1_BetDesc1;
        public string ac_0001_Help1_BetDesc2;

        public string ac_0001_Help2_Title;
        public string ac_0001_Help2_BetDesc1;

        public string ac_0001_Help3_SpecialBonus;
        public string ac_0001_Help3_BetDesc1;
        public string ac_0001_Help3_BetDesc2;
        public string ac_0001_Help3_BetDesc3;
        public string ac_0001_Help3_BetDesc4;

        /// <summary>
        /// There are thirty-one error texts: 200 to 205, 400, 401, 500 to 502, 505 to 507 and 701
        /// to 716, plus a Default field. Codes outside these, such as 503 or 504, have no field of
        /// their own, and this class does nothing to map a numeric code to a field.
        /// </summary>
        public string ac_0001_ErrorCode_200;
        public string ac_0001_ErrorCode_201;
        public string ac_0001_ErrorCode_202;
        public string ac_0001_ErrorCode_203;
        public string ac_0001_ErrorCode_204;
        public string ac_0001_ErrorCode_205;
        public string ac_0001_ErrorCode_400;
        public string ac_0001_ErrorCode_401;
        public string ac_0001_ErrorCode_500;
        public string ac_0001_ErrorCode_501;
        public string ac_0001_ErrorCode_502;
        public string ac_0001_ErrorCode_505;
        public string ac_0001_ErrorCode_506;
        public string ac_0001_ErrorCode_507;
        public string ac_0001_ErrorCode_701;
        public string ac_0001_ErrorCode_702;
        public string ac_0001_ErrorCode_703;
        public string ac_0001_ErrorCode_704;
        public string ac_0001_ErrorCode_705;
        public string ac_0001_ErrorCode_706;
        public string ac_0001_ErrorCode_707;
        public string ac_0001_ErrorCode_708;
        public string ac_0001_ErrorCode_709;
        public string ac_0001_ErrorCode_710;
        public string ac_0001_ErrorCode_711;
        public string ac_0001_ErrorCode_712;
        public string ac_0001_ErrorCode_713;
        public string ac_0001_ErrorCode_714;
        public string ac_0001_ErrorCode_715;
        public string ac_0001_ErrorCode_716;
        /// <summary>
        /// The Default text is an ordinary field like the others, and nothing in this class
        /// substitutes it when a numbered code has no field.
        /// </summary>
        public string ac_0001_ErrorCode_Default;

        public string app_allbet;
        public string app_allbet_desc;

        public string announceNewGame;

        public string appUpdating;
        public string appUpdateDownloaded;
        public string install;

        public string gameAccount;
        public string autoSpinMax;
        public string gameWin;
        public string gameOver;

        public string lobbyComingSoon;
        /// <summary>
        /// There are four reward item texts, one per item name. Adding an item means adding a field
        /// here, because the names are fixed in code.
        /// </summary>
        public string lobby_Reward_ItemPanel_ContentTitle;
        public string lobby_Reward_ItemPanel_ItemText_AngPao;
        public string lobby_Reward_ItemPanel_ItemText_LuckyScratch;
        public string lobby_Reward_ItemPanel_ItemText_FifaScratch;
        public string lobby_Reward_ItemPanel_ItemText_ChickyScratch;

        /// <summary>
        /// There are nine messages, numbered 0 through 8, with no array behind them. An index
        /// outside 0 to 8 has no field, and a tenth message needs a new field.
        /// </summary>
        public string lobby_Reward_ItemPanel_Message0;
        public string lobby_Reward_ItemPanel_Message1;
        public string lobby_Reward_ItemPanel_Message2;
        public string lobby_Reward_ItemPanel_Message3;
        public string lobby_Reward_ItemPanel_Message4;
        public string lobby_Reward_ItemPanel_Message5;
        public string lobby_Reward_ItemPanel_Message6;
        public string lobby_Reward_ItemPanel_Message7;
        public string lobby_Reward_ItemPanel_Message8;

        /// <summary>
        /// lobby_CashOut_Confirm here and lobby_CashOutConfirmation below are two separate fields
        /// with near-identical names. Assigning one leaves the other unchanged, so each must be
        /// filled on its own.
        /// </summary>
        public string lobby_CashOut_Success;
        public string lobby_CashOut_Failed;
        public string lobby_CashOut_Confirm;

        public string lobby_CashOutConfirmation;
        public string lobby_CashOut_Loading;

        public string titleOperatorError;
        public string titlePlayerLoginError;

        public string titleLanguage;
        public string titleUpdateDescription;

        public string titleMaintenance;
        
        public string titleUpdate;
        public string titleConnection;
        public string titlePlayerId;
        public string titlePassword;
        /// <summary>
        /// The secondary login texts come in two sets. One is plain and one carries the _calmebex
        /// suffix, and each set has its own title, info and instruction field.
        /// </summary>
        public string secondaryLogin;
        public string secondaryLoginInfo;
        public string secondaryLoginInstruction;
        public string secondaryLogin_calmebex;
        public string secondaryLoginInfo_calmebex;
        public string secondaryLoginInstruction_calmebex;
        /// <summary>
        /// These five secondary login fields have no _calmebex variant, unlike the title, info and
        /// instruction fields above.
        /// </summary>
        public string secondaryLoginCreate;
        public string secondaryLoginSuccessful;
        public string secondaryLoginErrorGeneric;
        public string secondaryLoginConfirmation;
        public string secondaryLoginConfirmationDes;
        
        public string titleRememberInfo;
        public string titleAutoLogin;
        public string titleVerification;
        public string titleSubmit;
        public string titleResetInfo;
        public string titleLogin;
        public string titleClear;
        public string titleExit;
        public string titleTotalJackpot;
        public string titleChangePlayer;
        public string titleLoading;
        public string titlePreparingEditorPick;
        public string titleUpdateInProgress;
        public string titleBuildingInProgress;
        public string titleChecking;
        public string titleConfirm;
        public string titleCancel;
        public string titleContinue;
        public string titleOkay;
        public string titleSkip;
        
        /// <summary>
        /// This is a second set of error texts, named by code and meaning. The codes 400, 401, 500,
        /// 505, 506, 507, 701, 702, 703, 704, 707 and 708 each also have an ac_0001_ErrorCode_
        /// field above. The two fields for a code are independent, so editing one text does not
        /// change the other.
        /// </summary>
        public string error400_BadRequest;
        public string error401_Unauthorized;
        public string error500_InternalServerError;
        public string error505_ProtocolNotSupported;
        public string error506_clientNotSupported;
        public string error507_slotIdNotSupported;
        public string error701_InvalidBetLine;
        public string error702_InvalidBetValue;
        public string error703_InsufficientCoin;
        public string error704_InvalidLineValue;
        public string error707_InvalidFreeSpinType;
        public string error708_MultipleRequest;
        /// <summary>
        /// These codes carry letter prefixes, and error1 and error2 use single digits. None of them
        /// has an ac_0001_ErrorCode_ counterpart.
        /// </summary>
        public string errorA900_APP_UnableToLoadGame;
        public string errorA901_APP_InternetNotReachable;
        public string errorM801_Connection_Failure;
        public string error1_ServerNoResponse;
        public string error2_ServerDownForMaintenance;

        public string titleTapDownload;
        public string titleTapCancel;
        public string titleTapUpdate;
        public string titleBackLobby;
        public string titleExitGame;
        public string titleLogout;
        public string titleWWWTimeOut;
        public string titleNoInternetAccess;
        public string titleInvalidUsername;
        public string titleInvalidCaptcha;

        /// <summary>
        /// The free spins and coins congratulations each have a separate ForRoom500 field next to
        /// the plain one. This class does not choose between them.
        /// </summary>
        public string titleCongratulationFreeSpins;
        public string titleCongratulationFreeSpinsForRoom500;
        public string titleBonusGame;
        public string titleCongratulationBonus;
        public string titleCongratulationCoins;
        public string titleCongratulationCoinsForRoom500;
        public string titleLobby;
        public string titleUsername;
        public string titleBalance;
        public string titleSettings;
        public string titleHelp;
        public string titleBetValue;
        public string titleLine;
        public string titleLineBet;
        public string titleTotalBet;
        public string titleWin;
        public string titleMaxBet;
        public string titleAutoSpin;
        public string titleStopAuto;
        public string titleSpin;
        public string titleStop;
        public string titleTotalWin;
        public string titleStartFreeSpins;
        public string titleFreeSpinLeft;
        public string titleCurrency;
        public string titleSettingsPanel;
        public string titleStatement;
        public string titleAbout;
        public string titleMenuQuitGame;
        public string titleMenuLogout;
        public string titleGameType;
        public string titleSlot;
        public string titleArcade;
        public string titleGameLine;
        public string titleGameWay;
        public string titleFreeToPlay;
        public string titleRealPlay;
        public string titleDescriptionDownloadMode;
        public string titleDescriptionUpdateMode;
        public string titleDataDownloadMode;
        public string titleDescriptionDataDownloadMode;
        public string titleLogoutMsg;
        public string titleStartDownload;
        public string titleStartUpdate;
        public string titleCurrencyNotice;
        public string titleCurrencyContent01;
        public string titleCurrencyContent02;
        /// <summary>
        /// The statement column titles are individual fields. titleStatementWinOrLose and
        /// titleStatementWinOrLose2 are distinct and may hold different texts.
        /// </summary>
        public string titleStatementDate;
        public string titleStatementTotalBet;
        public string titleStatementTotalWin;
        public string titleStatementWinOrLose;
        public string titleStatementTotalGames;
        public string titleStatementDeposit;
        public string titleStatementWithdraw;
        public string titleStatementCommission;
        public string titleStatementBalance;
        public string titleStatementTurnover;
        public string titleStatementValidTurnover;
        public string titleStatementSettlement;
        public string titleStatementWinOrLose2;
        public string titleMusicSfx;
        public string titleSoundEffect;
        public string titleQuickSpin;
        public string titleOn;
        public string titleOff;
        public string titleFullScreen;
        public string titleFreeSpins;
        /// <summary>
        /// Each of the four tiers, Grand, Major, Minor and Mini, has a short title field and a
        /// matching JackpotWinners field. The tiers are listed in that order, and room3800 has its
        /// own tier fields further down.
        /// </summary>
        public string titleJackpotWinners;
        public string titleGrand;
        public string titleGrandJackpotWinners;
        public string titleMajor;
        public string titleMajorJackpotWinners;
        public string titleMinor;
        public string titleMinorJackpotWinners;
        public string titleMini;
        public string titleMiniJackpotWinners;
        public string titleJackpot;
        public string titleWild;
        public string titleBonusSpin;
        public string titleBonusSpinDescription;
        public string titlePaytableWild;
        public string titlePaytableNewWild;
        public string titlePaytableFreeSpins;
        public string titleBonus;
        public string titlePaytableBonus;
        public string titlePaytableBonusForDragon;
        public string titlePaytableFreeSpinsForDragon;
        
        public string titleStackedWild;
        public string titlePaytableStackedWildOne;
        public string titlePaytableStackedWildTwo;
        
        public string titleMultiplier;
        public string titleMultiplierDescription;
        public string titleTermAndCondition;
        public string termAndConditionTitle;
        public string titlePaytableJackpotTitle;
        public string titlePaytableJackpotDescription;
        public string titleCoins;
        /// <summary>
        /// Bonus descriptions are named in words for One to Eight and by number in runs 100 to 107,
        /// 200 to 207 and 300 to 304. Text 206 is split into _1 to _4. A few extra fields, such as
        /// titleBonusFiveTypeOne, titleStartBonus106, titleRedCard107,
        /// titleDescriptionBonus203_GameOver and titleScoreBoardDescription302, sit inside these
        /// runs.
        /// </summary>
        public string titleDescriptionBonusOne;
        public string titleDescriptionBonusTwo;
        public string titleDescriptionBonusThree;
        public string titleDescriptionBonusFour;
        public string titleDescriptionBonusFive;
        public string titleBonusFiveTypeOne;
        public string titleBonusFiveTypeTwo;
        public string titleDescriptionBonusSix;
        public string titleDescriptionBonusSeven;
        public string titleDescriptionBonusEight;
        public string titleDescriptionBonus100;
        public string titleDescriptionBonus101;
        public string titleDescriptionBonus102;
        public string titleDescriptionBonus103;
        public string titleDescriptionBonus104;
        public string titleDescriptionBonus105;
        public string titleDescriptionBonus106;
        public string titleStartBonus106;
        public string titleDescriptionBonus107;
        public string titleRedCard107;
        public string titleBlackCard107;
        public string titleDescriptionBonus200;
        public string titleDescriptionBonus201;
        public string titleDescriptionBonus202;
        public string titleDescriptionBonus203;
        public string titleDescriptionBonus203_GameOver;
        public string titleDescriptionBonus204;
        public string titleDescriptionBonus205;
        public string titleDescriptionBonus206_1;
        public string titleDescriptionBonus206_2;
        public string titleDescriptionBonus206_3;
        public string titleDescriptionBonus206_4;
        public string titleDescriptionBonus207;
        public string titleDescriptionBonus300;
        public string titleDescriptionBonus301;
        public string titleDescriptionBonus302;
        public string titleScoreBoardDescription302;
        public string titleDescriptionBonus303;
        public string titleDescriptionBonus304;
        
        /// <summary>
        /// There are five terms texts numbered 1 to 5. titleTermAndCondition and
        /// termAndConditionTitle above are two further, separate fields with similar names.
        /// </summary>
        public string titleTextTnC1;
        public string titleTextTnC2;
        public string titleTextTnC3;
        public string titleTextTnC4;
        public string titleTextTnC5;
        public string titleNextBtn;
        public string titlePreviousBtn;
        public string titleVersionCode;
        public string titleUpdateRequired;
        public string titleAnnouncement;
        public string titlePending;

        public string titlePaytableFrozenWild;
        public string titleScatterForFrozen;
        public string titlePaytableScatterForFrozen;
        public string titlePaytableScatterBonusTitleFrozen;
        public string titlePaytableScatterBonusFrozen;
        public string titlePaytableBonanzaFeatureFrozenTitle;
        public string titlePaytableBonanzaFeatureFrozenDescription;
        public string titlePaytableExtraWildTitle;
        public string titlePaytableExtraWildDescription;
        public string titlePaytableMultiplierFrozenTitle;
        public string titlePaytableMultiplierFrozenDescription;
        public string titlePaytableJackpotTitleFrozen;
        public string titlePaytableJackpotForFrozen;
        /// <summary>
        /// There are three jackpot bonus game descriptions: an unsuffixed one plus Frozen1 and
        /// Frozen2. Each is its own field, with no ordering enforced.
        /// </summary>
        public string titleJackpotBonusGameTitleFrozen;
        public string titleJackpotBonusGameDescriptionFrozen;
        public string titleJackpotBonusGameDescriptionFrozen1;
        public string titleJackpotBonusGameDescriptionFrozen2;
        public string titleProgressiveJackpotTitleFrozen;
        public string titleProgressiveJackpotDescriptionFrozen;

        //Room 400
        public string room400EnterFreeSpin;
        public string room400FreeSpinCountWon;
        public string room400FreeSpinCoinWon;
        public string room400JackpotInfo;

        //Room 500
        public string titlePaytableWildRoom500;
        /// <summary>
        /// The Room 500 fields carry the room number at the end of the name, not as a room prefix
        /// like most later rooms.
        /// </summary>
        public string titleZeusRoom500;
        public string titlePaytableScatterRoom500;
        public string titleRetriggerFreeSpinRoom500;
        public string titlePaytableJackpotRoom500;
        public string titleZeusRespinRoom500;
        /// <summary>
        /// Four numbered respin descriptions, 1 to 4, each a separate field.
        /// </summary>
        public string titleZeusRespinDescription1Room500;
        public string titleZeusRespinDescription2Room500;
        public string titleZeusRespinDescription3Room500;
        public string titleZeusRespinDescription4Room500;

        //Room 600
        public string room600FreeSpinCountWon;
        public string room600FreeSpinCoinWon;
        public string room600YouWin;
        public string room600ExtraFreeSpin;
        public string room600PTWild;
        public string room600PTExpandableWild;
        public string room600PTExpandableWildDesc;
        public string room600PTScatterDesc;
        public string room600PTScatterWildDesc;
        public string room600PTPlusScatterDesc;
        public string room600PTJackpotDesc;
        public string room600PTJackpotGame;
        public string room600PTJackpotGameDesc;
        public string room600PTMysteriousFortune;
        public string room600PTMysteriousFortuneDesc;
        /// <summary>
        /// way243 has no room prefix even though it sits under the Room 600 heading. way27 and
        /// way1024 further down follow the same pattern.
        /// </summary>
        public string way243;

        //Room 700
        public string room700BonusTotalBet;
        public string room700BonusGamePlayDesc;
        public string way27;
        public string room700BonusIconDescription;
        public string room700PTScatterDesc;
        public string room700PTJackpotDesc;
        public string room700PTJackpotGameDesc;

        //Room 900
        public string room900PTExpandableWildDesc;
        public string room900PTJackpotGameDesc;
        public string room900PTJackpotDesc;
        public string room900BonusDesc;
        public string room900FreeSpinsDesc;
        public string room900BonusTotalWin;
        public string room900BonusGame;
        public string room900BonusGameDesc;

        // Room 1000
        public string room1000PTExpandableWildDesc;
        public string room1000PTJackpotGameDesc;
        public string room1000WildReelTitle;
        public string room1000WildReelDescription;

        // Room 1100
        public string room1100PTScatterDesc;
        public string room1100PTExpandableWildDesc;
        public string room1100PTJackpotGameDesc;
        public string room1100PTJackpotDesc;
        public string room1100FreeSpinsDesc;

        //Room 1200
        public string room1200BonusDesc;
        public string room1200BonusGameDesc;
        public string room1200PTJackpotGameDesc;
        public string room1200BonusSelectTitle;

        //Room 1300
        public string room1300ScatterDesc;
        public string room1300PTJackpotGameDesc;
        /// <summary>
        /// Four scatter texts numbered 2 to 5. There is no room1300Scatter1 field.
        /// </summary>
        public string room1300Scatter2;
        public string room1300Scatter3;
        public string room1300Scatter4;
        public string room1300Scatter5;

        //Room 1400
        public string room1400ScatterDesc;
        public string room1400RetriDesc;

        // Room 1500
        public string room1500TitleWild;
        public string room1500PaylineTCDescription;
        public string room1500Wild2xDescription;
        public string room1500PTJackpotGameDesc;
        public string room1500Wild2xReelDesc;

        //Room 1700
        public string room1700WildMultiplierDesc;
        /// <summary>
        /// Room 1700 texts are split over two blocks. Its toast fields are further down under a
        /// second Room 1700 heading.
        /// </summary>
        public string room1700FreeSpinDesc;
        public string room1700PTJackpotDesc;
        public string room1700PTJackpotGameDesc;
        public string room1700WildMultiplierNote;
        public string room1700WildMultiplierTitle;
        public string room1700Wild2xReelDesc;

        //Room 1800
        public string titleToastWinLine;
        public string titleToastWinScatter;
        public string titleToastTotalWin;
        public string titleToastGameOver;
        public string titleToastWin;
        public string titleToastBetterLuck;

        //Room 1600
        public string room1600NormToast;
        /// <summary>
        /// From here on most rooms have a NormToast, FreeToast and SpinningToast triple, each a
        /// separate field. Room 3100 is the one room in this run with only two of the three.
        /// </summary>
        public string room1600FreeToast;
        public string room1600SpinningToast;

        //Room 1700
        public string room1700NormToast;
        public string room1700FreeToast;
        public string room1700SpinningToast;

        //Room 1800
        public string room1800NormToast;
        public string room1800FreeToast;
        public string room1800SpinningToast;
        public string room1800PTJackpotGameDesc;

        //Room 1900
        public string room1900NormToast;
        public string room1900FreeToast;
        public string room1900SpinningToast;

        //Room Test
        public string testPlaySoundButton;
        /// <summary>
        /// titleWinline and titleWinlineDescription sit under the test heading but carry no test
        /// prefix in their names.
        /// </summary>
        public string titleWinline;
        public string titleWinlineDescription;

        // Room 800
        public string room800PTExpandableWildDesc;
        /// <summary>
        /// The Room 800 texts sit here, out of numeric order, after the test fields.
        /// </summary>
        public string room800PTScatterDesc;
        public string room800PTJackpotDesc;
        public string room800PTJackpotGameDesc;

        //Room 900
        public string bothWayTermAndCondition;

        //Room 1900
        public string room1900WildMultiplierDesc;
        /// <summary>
        /// This is a second Room 1900 heading. The room1900 toast fields are in the earlier Room
        /// 1900 block.
        /// </summary>
        public string way1024;
        public string room1900PTJackpotGameDesc;
        public string room1900FreeSpinDesc;

        //Room 2000
        public string room2000DragonWildDescText;
        public string room2000JackpotGameDesc;
        public string room2000NormToast;
        public string room2000FreeToast;
        public string room2000SpinningToast;

        //Room 2100
        public string room2100PTJackpotGameDesc;
        public string room2100BonusGameDesc;
        public string room2100FreeSpinDesc;
        public string room2100BonusDesc;
        public string room2100RetriDesc;
        public string room2100NormToast;
        public string room2100FreeToast;
        public string room2100SpinningToast;

        //Room 2200
        public string room2200NormToast;
        public string room2200FreeToast;
        public string room2200SpinningToast;
        public string room2200FreeSpinDesc;
        public string room2200MysteryDesc;
        public string room2200PTJackpotGameDesc;

        //Room 2300
        public string room2300RetriDesc;
        public string room2300FreeSpinDesc;
        public string room2300JackpotGameDesc;
        public string room2300PTJackpotDesc;
        public string room2300NormToast;
        public string room2300FreeToast;
        public string room2300SpinningToast;

        //Room 2400
        public string room2400FreeSpinDesc;
        public string room2400PTJackpotGameDesc;
        public string room2400NormToast;
        public string room2400FreeToast;
        public string room2400SpinningToast;

        //Room 2500
        public string room2500PTWildDesc1;
        public string room2500PTBonusGame;
        public string room2500PTBonusGameDesc;
        public string room2500PTBonusDesc;
        public string room2500PTSymbol;
        public string room2500NormToast;
        public string room2500FreeToast;
        public string room2500SpinningToast;

        //Room 2600
        public string room2600FreeSpinDesc;
        public string room2600WildReelDescription;
        public string room2600ScatterDesc;
        public string room2600PTJackpotDesc;
        public string room2600PTJackpotGameDesc;
        public string room2600PTWild;
        public string room2600NormToast;
        public string room2600FreeToast;
        public string room2600SpinningToast;

        //Room 2700
        public string room2700NormToast;
        public string room2700FreeToast;
        public string room2700SpinningToast;
        public string room2700PTExpandableWildDesc;
        public string room2700BonusDesc;
        public string room2700BonusGameDesc;
        public string room2700PTJackpotDesc;
        public string room2700PTJackpotGameDesc;
        public string room2700WinlineDescription;
        public string room2700TermsDesc;

        //Room 2800
        public string room2800PTWild;
        public string room2800PTWildDesc1;
        public string room2800FreeSpinDesc;
        public string room2800NormToast;
        public string room2800FreeToast;
        public string room2800SpinningToast;

        //Room 2900
        public string room2900PTStickyWildDesc;
        public string room2900BonusDesc;
        public string room2900PTJackpotDesc;
        public string room2900BonusGameDesc;
        public string room2900PTJackpotGameDesc;
        public string room2900NormToast;
        public string room2900FreeToast;
        public string room2900SpinningToast;

        //Room 3000
        public string room3000PTExpandableWildDesc;
        public string room3000FreeSpinDesc;
        public string room3000PTJackpotDesc;
        public string room3000PTJackpotGameDesc;
        public string room3000NormToast;
        public string room3000FreeToast;
        public string room3000SpinningToast;

        //Room 3100
        public string room3100JackpotGameDesc;
        /// <summary>
        /// This name is spelled with a lowercase s in Freespin, unlike other rooms' FreeSpinDesc
        /// fields. C# names are case-sensitive, so the exact spelling must be used when reading or
        /// filling it.
        /// </summary>
        public string room3100FreespinDesc;
        /// <summary>
        /// Room 3100 has a NormToast and a FreeToast but no room3100SpinningToast field.
        /// </summary>
        public string room3100NormToast;
        public string room3100FreeToast;

        //Room 3200
        public string room3200FreeSpinDesc;
        public string room3200JackpotDesc;
        public string room3200JackpotGameDesc;
        public string room3200MysteryDesc;
        public string room3200BonusDesc;
        public string room3200BonusGameDesc;
        public string room3200NormToast;
        public string room3200FreeToast;
        public string room3200SpinningToast;

        //Room 3300
        public string room3300NormToast;
        public string room3300FreeToast;
        public string room3300SpinningToast;
        public string room3300GoldenWild;
        public string room3300JackpotGameDesc;
        public string room3300FreeSpinDesc;

        //Room 3400
        public string room3400FreeSpinDesc;
        public string room3400MysteryScatter;
        public string room3400JackpotGameDesc;
        public string room3400NormToast;
        public string room3400FreeToast;
        public string room3400SpinningToast;

        //Room 3500
        public string room3500NormToast;
        public string room3500FreeToast;
        public string room3500SpinningToast;

        //Room 3600
        public string room3600NormToast;
        public string room3600FreeToast;
        public string room3600SpinningToast;

        //Room 3700
        public string room3700BattleFormationDesc;
        public string room3700GroupFormationDesc;
        public string room3700StealthFormationDesc;
        public string room3700FreeSpinDesc;
        public string room3700FreeSpinBattleDesc;
        public string room3700FreeSpinSelectionDesc;
        public string room3700JackpotDesc;
        public string room3700JackpotGameDesc;
        /// <summary>
        /// Six feature descriptions numbered _1 to _6, each an independent field.
        /// </summary>
        public string room3700FSFeatureDesc_1;
        public string room3700FSFeatureDesc_2;
        public string room3700FSFeatureDesc_3;
        public string room3700FSFeatureDesc_4;
        public string room3700FSFeatureDesc_5;
        public string room3700FSFeatureDesc_6;
        public string room3700NormToast;
        public string room3700FreeToast;
        public string room3700SpinningToast;

        //Room 3800
        public string room3800FreeSpinDesc;
        public string room3800JackpotDesc;
        public string room3800JackpotGameDesc;
        /// <summary>
        /// These four jackpot tier fields are specific to room 3800 and separate from titleGrand,
        /// titleMajor, titleMinor and titleMini above.
        /// </summary>
        public string room3800JPGrand;
        public string room3800JPMajor;
        public string room3800JPMinor;
        public string room3800JPMini;
        public string room3800NormToast;
        public string room3800FreeToast;
        public string room3800SpinningToast;

        //Room 3900
        public string room3900NormToast;
        public string room3900FreeToast;
        public string room3900SpinningToast;

        //Room 4000
        public string room4000NormToast;
        public string room4000FreeToast;
        public string room4000SpinningToast;

        //Room 4100
        public string room4100NormToast;
        public string room4100FreeToast;
        public string room4100SpinningToast;

        //Room 4200
        public string room4200NormToast;
        public string room4200FreeToast;
        public string room4200SpinningToast;

        //Room 4300
        public string room4300NormToast;
        public string room4300FreeToast;
        public string room4300SpinningToast;

        //Room 4400
        public string room4400NormToast;
        public string room4400FreeToast;
        public string room4400SpinningToast;

        //Room 4500
        public string room4500NormToast;
        public string room4500FreeToast;
        public string room4500SpinningToast;

        //Room 4700
        public string room4700NormToast;
        public string room4700FreeToast;
        public string room4700SpinningToast;

        //Room 5000
        public string room5000NormToast;
        public string room5000FreeToast;
        public string room5000SpinningToast;

        //Room 5100
        public string room5100NormToast;
        public string room5100FreeToast;
        public string room5100SpinningToast;

        //Room 5200
        public string room5200NormToast;
        public string room5200FreeToast;
        public string room5200SpinningToast;

        //Room 5300
        public string room5300NormToast;
        public string room5300FreeToast;
        public string room5300SpinningToast;

        //Room 5400
        public string room5400NormToast;
        public string room5400FreeToast;
        public string room5400SpinningToast;

        //Room 5500
        public string room5500NormToast;
        public string room5500FreeToast;
        public string room5500SpinningToast;

        //Room 5600
        public string room5600NormToast;
        public string room5600FreeToast;
        public string room5600SpinningToast;

        //Room 5700
        public string room5700NormToast;
        public string room5700FreeToast;
        public string room5700SpinningToast;

        //Room 5800
        public string room5800NormToast;
        public string room5800FreeToast;
        public string room5800SpinningToast;

        //Room 5900
        public string room5900NormToast;
        public string room5900FreeToast;
        public string room5900SpinningToast;

        //Room 6000
        public string room6000NormToast;
        public string room6000FreeToast;
        public string room6000SpinningToast;

        //Room 6100
        public string room6100NormToast;
        public string room6100FreeToast;
        public string room6100SpinningToast;

        /// <summary>
        /// As an auto-property it starts at default(LocaleCode), which is the underlying value 0,
        /// until it is set.
        /// </summary>
        public LocaleCode localeCode { get; set; }

        /// <summary>
        /// A read-only integer view of localeCode, recomputed on every read. It has no setter, so
        /// the locale can only be changed through localeCode.
        /// </summary>
        public int localeCodeId
        {
            get
            {
                // The cast returns the enum's underlying number: a member declared as 3 reads as
                // 3, and an unset instance reads as 0. No range check is done, so an undefined
                // value stored in localeCode passes through unchanged.
                return (int)localeCode;
            }
        }

        /// <summary>
        /// This public parameterless constructor lets callers and reflection-based deserializers
        /// create an instance with no arguments. It leaves every text null and localeCode at its
        /// default.
        /// </summary>
        public LanguageData()
        {
        }
    }
}
