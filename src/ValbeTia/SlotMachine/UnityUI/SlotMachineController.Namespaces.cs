// Project namespaces (were missing): namespaces that the G3 slot files import but whose classes are not in this tree (dangling usings).
namespace LoginService { }
namespace OneSDK.Common { }
namespace ValbeTia.Common { }
namespace ValbeTia.Components { }
namespace ValbeTia.LocalizationHandler { }
namespace ValbeTia.Popup.v3 { }
namespace ValbeTia.ThemeManagerV2.Helpper { }
namespace ValbeTia.Utils.Event { }
namespace ValbeTia.Net.Protocol { }
namespace VM.Utill { }
namespace ValbeTia.SlotMachine.UnityUI.Room { }
namespace Reel { }
namespace ValbeTia.Reel { }
namespace ValbeTia.Utils.Animation { }
namespace ValbeTia.SlotMachineUtility { }
namespace ValbeTia.SlotMachine.UnityUI.Service.Room4501 { }
namespace ValbeTia.SlotMachine.MathInfo { }
