namespace SmartOrderPlugin.SbpPaymentData { }
namespace SmartOrderPlugin.VivaWalletData.ConfigRet { }
