// Namespaces that several screens import and take nothing from.
namespace AssemblyCSharp { }
namespace ASMetaLibrary { }
namespace EF.Sound { }
namespace LDConstDefine { }
namespace LightDatas { }
namespace SeltelinUnityLib { }
namespace SharedData.RefData { }
namespace TrunkBundle { }
