/*
 * Hosts the plugin inside the restaurant front-office host. The constructor registers a
 * plugins-menu button, cafe-session and settings handlers, and a one-shot timer; that timer starts
 * an STA thread that runs MainAsync. MainAsync reads license module ids and the port, resets
 * shared static state, reads and rewrites the line-based config, loads sections, orders, waiters
 * and references, then starts the periodic timers and a TCP listener that hands each connection to
 * OrderFilters2 on a pool thread. Almost all state is static and is shared by host notification
 * threads, timers, the listener and the UI dispatcher thread. Every host subscription goes into
 * one CompositeDisposable, so Dispose releases them together.
 */
using System;
using System.Timers;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Attributes.JetBrains;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Cheques;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Delivery;
using Resto.Front.Api.Data.License;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;
using SmartOrderPlugin.SbpPaymentData;
using SmartPlugin.Addons;
using Application = System.Windows.Application;
using Timer = System.Timers.Timer;
using ICredentials = Resto.Front.Api.Data.Security.ICredentials;
using EntityChangedEventArgs = Resto.Front.Api.Data.Common.EntityChangedEventArgs<Resto.Front.Api.Data.Orders.IDeliveryOrder>;
using SmartOrderPlugin.VivaWalletData;
using SmartOrderPlugin.VivaWalletData.ConfigRet;
using static OrderSyncCore.OrderDataExchange;
using Newtonsoft.Json;
using OrderFilters;

namespace SmartOrderPlugin
{
    [PluginLicenseModuleId(28006618), UsedImplicitly]
    public sealed partial class Plugin : MarshalByRefObject, IFrontPlugin, IDisposable
    {
        public static string VersionTag = "<version-tag>";
        public static string POSVersion = "";
        public static string SmartOrder = "Smart Order";
        public static string SmartCompany = "MiroTo";
        public static readonly string CloudServer = "https://cloud.example";

        /// <summary>
        /// PluginName already begins with SmartCompany, so PluginConfigsPath holds the company
        /// folder twice: AppData\SmartCompany\SmartCompany\SmartOrder\Configs.
        /// </summary>
        public static readonly string PluginPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), SmartCompany);
        public static readonly string PluginName = Path.Combine(SmartCompany, SmartOrder);
        public static readonly string PluginConfigsPath = Path.Combine(PluginPath, PluginName, "Configs");

        public const string ConfigName = "SmartOrderConfig.xml";
        /// <summary>
        /// Plain text, one value per line, read by position in MainAsync: debug flag,
        /// relative-modifier flag, GetBanquets, print code page, a "0" meaning PayOnWaiter, orders
        /// update period, menu period in seconds, a "0" turning auto update off, and an optional
        /// bill QR code.
        /// </summary>
        public static readonly string ConfigPath = Path.Combine(PluginConfigsPath, ConfigName);
        /// <summary>
        /// This is a different folder from PluginConfigsPath. MainAsync reads the second line of
        /// CopertoCfg into CommonMenu, and the menu button opens its window only when this file
        /// exists.
        /// </summary>
        public static string CopertoPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), SmartCompany, "SmartOrder");
        public static readonly string CopertoConfigName = "CopertoConfig.xml";
        public static string CopertoCfg = Path.Combine(CopertoPath, CopertoConfigName);

        public static readonly string SumUpConfigPath = Path.Combine(PluginConfigsPath, ComoPlugin.Plugin.SumUp.SumUpConfigName);

        public const string VivaWalletConfigName = "VivaWalletConfig.xml";
        public static readonly string VivaWalletConfigPath = Path.Combine(PluginConfigsPath, VivaWalletConfigName);
        
        public const string AdyenConfigName = "AdyenConfig.xml";
        public static readonly string AdyenConfigPath = Path.Combine(PluginConfigsPath, AdyenConfigName);

        /// <summary>
        /// These stay empty until MainAsync assigns bare file names to them.
        /// </summary>
        public static string SumUpCredentialsJson = "";
        public static string DiscountsJson = "";
        public static List<IPriceCategory> PriceCategories = new List<IPriceCategory>();
        public static string RemovalTypesJson = "";

        public static readonly string EntitiesStoragePath =
            Path.Combine(PluginPath, PluginName, "Entities");
        public static readonly string ImagesPath = Path.Combine(EntitiesStoragePath, "Images");
        public static readonly string plug_updater = Path.Combine(EntitiesStoragePath, "Plugin_updater.exe");
        /// <summary>
        /// A staged replacement assembly. ReportOnCafeSession moves it over the running assembly
        /// and then launches plug_updater.
        /// </summary>
        public static readonly string new_plugin = Path.Combine(EntitiesStoragePath, PluginName, "SmartOrder.dll.Update");
        
        public static readonly string database = Path.Combine(EntitiesStoragePath, PluginName + "_Settings.txt");

        
        /// <summary>
        /// RefsTimer is started in MainAsync and stopped in Dispose. The constructor gives it no
        /// interval and attaches no handler to it.
        /// </summary>
        private Timer RefsTimer;
        /// <summary>
        /// Runs every second once MainAsync starts it and expires TimedTransactions.
        /// </summary>
        public Timer TransactionTimer;
        public Timer BlockingTimer;
        /// <summary>
        /// Runs every second and drops LockedOrders whose unlock time has passed.
        /// </summary>
        public Timer LockingOrdersTimer;
        
        /// <summary>
        /// Picks the date in the log file name (see LogFile). It is reset at start and on settings
        /// change, and NightLog moves it forward only once it is more than 90 days old.
        /// </summary>
        public static DateTime _logDate = DateTime.Now;
        /// <summary>
        /// Stamped with the current time whenever a reference notification arrives, just before
        /// GetExtReference runs.
        /// </summary>
        public static DateTime _refTime = DateTime.Now;
        public static bool _refsUpdating;
        
        public static RemainingAmounts StopList = new RemainingAmounts();
        public static Clients ClientElements = new Clients();
        
        public static List<IReserve> Banquets = new List<IReserve>();
        /// <summary>
        /// The setter both records the value as the latest subscription and adds it to
        /// _subscriptions, so every assignment is owned by the composite and released in Dispose.
        /// The getter returns only the most recently assigned one.
        /// </summary>
        public static IDisposable _subscription { get => _lastSubscription; set => _subscriptions.Add(_lastSubscription = value); }
        private static IDisposable _lastSubscription;
        private static CompositeDisposable _subscriptions = new CompositeDisposable();

        public static List<Notification> Notifications = new List<Notification>();
        public static List<Section> Sections;
        public static readonly List<WaiterCredentials> waiterCreds = new List<WaiterCredentials>();
        public static List<Order> AllOrders = new List<Order>();
        /// <summary>Each order's revision: moves on every change the host reports (CheckRevision2).</summary>
        public static readonly System.Collections.Concurrent.ConcurrentDictionary<Guid, int> OrderRevisions = new System.Collections.Concurrent.ConcurrentDictionary<Guid, int>();
        /// <summary>
        /// Random.Next's upper bound is exclusive, so the value is 1000 to 9998. Every revision
        /// counter below starts from this value, so all of them are equal after each load.
        /// </summary>
        public static int randomValue = new Random().Next(1000, 9999);

        /// <summary>
        /// MainAsync and OnSettingsChanged append "-555" to this list after every GetWaiters.
        /// </summary>
        public static ArrayList ABPins = new ArrayList();
        public static ArrayList ABDevices = new ArrayList();

        
        public static string ABPaymentName = "AB";
        public static string AndrProt = "Android";
        public static string WindProt = "Windows";
        public static string MonProt = "Smart Monitor";

        /// <summary>
        /// Set true only when the config enables debug, and never cleared in this class.
        /// </summary>
        public static bool OriginalDebugMode;
        /// <summary>
        /// Decides whether Log also writes the file. Several error handlers switch it on, so
        /// entries after a failure reach the log file.
        /// </summary>
        public static bool DebugMode;
        public static bool AutoUpdate = true;
        public static bool LockOrders;
        public static bool ComoConnected = true;
        public static bool VivaWalletConnected;
        public static (int, string, string) VivaWalletOperation;
        public static bool AdyenConnected;
        public static DateTime LastZReport;

        public static bool DisplayRelativeNumberOfModifiers;
        public static bool GetBanquets = true;
        public static string PrintCodePage;
        public static bool PayOnWaiter = true;
        public static string BillQRcode = "";
        public static int DynamicQRcodeType;
        public static List<SousChefList> SousChef = new List<SousChefList>();
        /// <summary>
        /// Open device connections. Listen, Serve and Dispose all guard it with a lock on the list
        /// itself.
        /// </summary>
        private static List<TcpClient> _clients = new List<TcpClient>();
        /// <summary>
        /// TransactionTimerElapsed reads and removes entries under OrderFilters2.transactionLock.
        /// </summary>
        public static List<TimedTransaction> TimedTransactions = new List<TimedTransaction>();
        
        public static CultureInfo culture = new CultureInfo("en-US");
        public static int OrdersUpdatePeriod = 60;
        /// <summary>
        /// Kept in milliseconds, while the config stores seconds: a stored "120" becomes 120000.
        /// </summary>
        public static int MenuUpdatePeriod = 120000;

        public static bool CommonMenu;
        public static string iikoCardAddress = "";
        public static string LoyaltySystemAddress = "";
        public static string iikoCardLogin = "";
        public static string iikoCardPassword = "";
        public static bool iikoCardConfigured;

        public static readonly Guid EmptyDelivery = new Guid("2e3d27d2-b9ab-4e9e-aa26-19cf01624cdb");
        public static string objectsAlreadyInUse = "Øå÷îð¿íúø ðñ ë÷ âñá"; 
        
        public static string FixedWaiterPIN = "";
        public static IUser FixedWaiter;
        public static ICredentials FixedWaiterCredentials;
        
        public static string PluginVersion;
        public static string LongPluginVersion;
        public static DateTime OrdTime = DateTime.Now;
        public static IReadOnlyList<IOrderType> OrderTypes = new List<IOrderType>();
        public static bool pluginWorking = true;
        public static IDisposable ObservableTimer;
        
        public static List<ProdImage> ProdImageList = new List<ProdImage>();
        public static ProdImage logo = null;
        public static Settings FrontSettings = new Settings();
        public static Thread EventHandle;
        
        /// <summary>
        /// MainAsync sets all of these back to randomValue at every start.
        /// </summary>
        public static int CopertoRevision = randomValue;
        public static int DiscountsRevision = randomValue;
        public static int PriceCategoriesRevision = randomValue;
        public static int RemovalTypesRevision = randomValue;
        public static int BanquetsRevision = randomValue;
        public static int StopListRevision = randomValue;
        public static int TotalRevision = randomValue;
        public static int OptionsRevision = randomValue;
        public static int DeliverySettingsRevision = randomValue;
        public static int SousChefRevision = randomValue;
        
        
        /// <summary>
        /// These are defaults. MainAsync replaces them with the Id of the license module that
        /// matches a name prefix, or 0 when no module matches.
        /// </summary>
        public static int SmartOrderModuleId = 28004801;
        public static int SmartOrderPaymentModuleId = 28006608;
        public static int SmartOrderDeliveryModuleId = 28048318;
        public static int BelgianPluginModuleId = 21039918;
        public static int ComoPluginModuleId = 21040718;
        public static int AdyenPluginModuleId = 21056018;
        public static int VivaWalletPluginModuleId = 21016318;
        public static int SbpPluginModuleId = 21041718;
        
        /// <summary>
        /// The TCP port RunPlugin listens on. A "PluginPort" parameter on the license module
        /// overrides it.
        /// </summary>
        public static int PluginPort = 32100;
        public static bool ShutDown;
        public static bool OldVersionAppConnected;
        /// <summary>
        /// Each entry carries an UnlockDateTime. The set of ids still locked is broadcast to
        /// clients by OrdCloToAll.
        /// </summary>
        public static List<LockedOrder> LockedOrders = new List<LockedOrder>();
        private MenuButtonWindow _menuButtonWindow;

        /// <summary>
        /// Notification name under which OrdCloToAll sends the JSON list of locked order ids.
        /// </summary>
        public const string SmartOrderLocking = "SmartOrderLocking";
        public const string ComoServiceName = "ComoPlugin";
        public const string ComoGiftCodes = "GiftCodes";
        public const string ComoCalculate = "CalculateAndSetDiscount";
        public const string ComoGetinfo = "Getinfo";
        public const string ComoGetImages = "GetImages";
        public const string ComoGetComoOrders = "GetComoOrders";
        public const string ComoRegister = "Register";
        public const string ComoCheckin = "Checkin";
        public const string ComoCheckOut = "CheckOut";
        public const string ComoGuestSelection = "GuestSelection";
        
        public const string SbpPluginOperations = "SbpPluginOperations";
        public const string GetSbpPaymentUrl = "GetSbpPaymentUrl";
        public const string SmartGetSbpPaymentUrl = "SmartGetSbpPaymentUrl";
        
        public const string AdyenServiceName = "AdyenPayment";
        public const string AdyenGetConfigData = "GetAdyenConfigData";

        public const string VivaWalletServiceName = "VivaWalletPaymentPlugin";
        public const string VivaWalletGetConfigData = "GetSettings";
        public static VivaWalletConfigurationData ExternalVivaWalletConfigurationData;
        
        public static bool SbpConnected;
        public static bool SmartSbpConnected;
        public static bool TerminalIsBlocked = false;

        /// <summary>
        /// Heavy startup work does not happen here. A one-shot timer (AutoReset false) fires once
        /// after 1000 ms, and StartTimer launches MainAsync on its own thread. The constructor only
        /// prepares folders, timers and host subscriptions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Plugin()
        {
            // ConfigPath lives in this folder, and MainAsync writes it back later in startup.
            if (!Directory.Exists(PluginConfigsPath))
            {
                Directory.CreateDirectory(PluginConfigsPath);
            }

            // These are statics shared by the class, so a new instance explicitly starts with no
            // locked orders and the terminal not blocked.
            LockedOrders = new List<LockedOrder>();
            TerminalIsBlocked = false;
            PluginVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // Replaces the composite so that this instance's subscriptions are the ones Dispose
            // releases.
            _subscriptions = new CompositeDisposable();
            RefsTimer = new Timer();
            BlockingTimer = new Timer();
            TransactionTimer = new Timer(1000);
            TransactionTimer.Elapsed += TransactionTimerElapsed;
            LockingOrdersTimer = new Timer(1000);
            LockingOrdersTimer.Elapsed += LockingOrdersTimerElapsed;
            // The start timer joins _subscriptions, so Dispose disposes it even if it has not
            // fired yet.
            Timer startTimer = new Timer(1000) { AutoReset = false };
            startTimer.Elapsed += StartTimer;
            startTimer.Start();
            _subscriptions.Add(startTimer);

            _subscriptions.Add(PluginContext.Operations.AddButtonToPluginsMenu(SmartOrder, MenuButtonClick));
            // Both session handlers ignore the printer and view manager and queue
            // ReportOnCafeSession on the thread pool.
            _subscriptions.Add(PluginContext.Notifications.CafeSessionOpening.Subscribe(a => ReportOnCafeSessionOpening(a.printer, a.viewManager)));
            _subscriptions.Add(PluginContext.Notifications.CafeSessionClosing.Subscribe(a => ReportOnCafeSessionClosing(a.printer, a.viewManager)));
            _subscriptions.Add(PluginContext.Notifications.SettingsChanged.Subscribe(OnSettingsChanged));
            // BeginWatch returns a disposable; adding it here makes Dispose end the config watch.
            _subscriptions.Add(CopertoConfigStorage.CopertoConfigHolder.BeginWatch());
        }

        /// <summary>
        /// Every second, removes the transactions whose timeOut has passed. Those flagged
        /// execOnTimeOut have their request sent through OrderFilters2.ProcessResponse with a null
        /// first argument; the others are simply dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TransactionTimerElapsed(object state, ElapsedEventArgs elapsedEventArgs)
        {
            try
            {
                // Due entries are picked and removed under the lock but processed after it is
                // released, so ProcessResponse never runs while transactionLock is held. Example:
                // three pending, one past its timeOut with execOnTimeOut false, leaves two and
                // runs nothing.
                List<TimedTransaction> due;
                lock (OrderFilters2.transactionLock)
                {
                    due = TimedTransactions.Where(t => t.timeOut < DateTime.Now).ToList();
                    TimedTransactions.RemoveAll(due.Contains);
                }
                foreach (TimedTransaction transaction in due)
                {
                    if (transaction.execOnTimeOut)
                    {
                        new OrderFilters2().ProcessResponse(null, new List<ClientRequest> { transaction.request });
                    }
                }
            }

            catch (Exception e)
            {
                Log("SmartOrderPlugin::TransactionTimerElapsed Error: " + e.Message + "\n" + e.StackTrace);
            }
        }
        
        /// <summary>
        /// Fires once. It stamps the log and reference times and starts MainAsync on a dedicated
        /// thread; the returned Task is not kept, and MainAsync catches its own errors.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartTimer(object state, ElapsedEventArgs elapsedEventArgs)
        {
            try
            {
                _logDate = DateTime.Now;
                _refTime = DateTime.Now;

                EventHandle = new Thread(() => MainAsync());
                // Apartment state must be set before Start. MainAsync runs on this STA thread
                // until its first await.
                EventHandle.SetApartmentState(ApartmentState.STA);
                EventHandle.Start();
            }

            catch (Exception e)
            {
                DebugMode = true;
                Log("SmartOrderPlugin::StartTimer Error: " + e.Message + "\n" + e.StackTrace);
            }

        }
        
        /// <summary>
        /// Startup sequence: read license modules and the port, reset shared state, read the config
        /// and write it back, create storage folders, then load sections, orders, waiters,
        /// references, delivery, pins, options, removal types and price categories. Only after that
        /// are the timers started and the listener opened. A bare thread has no
        /// SynchronizationContext, so after the await on GetWaiters the rest may continue on a pool
        /// thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task MainAsync()
        {
            try
            {

                #region License Modules
            
                // Matching is by name prefix and takes the first match. "SSOSmartOrder" also
                // matches the Payment and Delivery modules, so SmartOrderModuleId takes whichever
                // of those comes first in the license list.
                SmartOrderModuleId = PluginContext.Licence.LicenseKey.Modules.FirstOrDefault(i => i.Name.StartsWith("SSOSmartOrder"))?.Id ?? 0;

                SmartOrderPaymentModuleId =
                    PluginContext.Licence.LicenseKey.Modules.FirstOrDefault(i => i.Name.StartsWith("SSOSmartOrderPayment"))?.Id ?? 0;

                SmartOrderDeliveryModuleId =
                    PluginContext.Licence.LicenseKey.Modules.FirstOrDefault(i => i.Name.StartsWith("SSOSmartOrderDelivery"))?.Id ?? 0;

                BelgianPluginModuleId =
                    PluginContext.Licence.LicenseKey.Modules.FirstOrDefault(i => i.Name.StartsWith("SSOBelgianPlugin"))?.Id ?? 0;

                ComoPluginModuleId =
                    PluginContext.Licence.LicenseKey.Modules.FirstOrDefault(i => i.Name.StartsWith("SSOComoPlugin"))?.Id ?? 0;

                AdyenPluginModuleId =
                    PluginContext.Licence.LicenseKey.Modules.FirstOrDefault(i => i.Name.StartsWith("SSOAdyenPlugin"))?.Id ?? 0;

                VivaWalletPluginModuleId =
                    PluginContext.Licence.LicenseKey.Modules.FirstOrDefault(i => i.Name.StartsWith("SSOVivaWalletPlugin"))?.Id ?? 0;

                // Unlike the others, this id is always set back to its constant rather than read
                // from the license.
                SbpPluginModuleId = 21041718;
                #endregion License Modules
                
                #region License Parameters

                // Looks up the "PluginPort" parameter of the module whose Id equals
                // SmartOrderModuleId. If the module or the parameter is missing, "32100" is used.
                // Non-numeric text makes Convert.ToInt32 throw, which lands in the catch at the
                // end of MainAsync.
                PluginPort = 
	                Convert.ToInt32(PluginContext.Licence.LicenseKey.Modules.FirstOrDefault(module => module.Id == SmartOrderModuleId)?.Params.FirstOrDefault(p => p.Key == @"PluginPort")?.Value ??
                                    "32100");

                #endregion License Parameters
                
                // Shared statics go back to their start values before the config is read, so
                // nothing from earlier state carries into this start.
                SousChef = new List<SousChefList>();
                
                _clients = new List<TcpClient>();
                TimedTransactions = new List<TimedTransaction>();

                culture = new CultureInfo("en-US");
                
                OrderTypes = new List<IOrderType>();
                pluginWorking = true;
                ProdImageList = new List<ProdImage>();
                
                logo = null;
                FrontSettings = new Settings();

                #region Particular Paths
                DiscountsJson = @"CurrDiscType.json";
                PriceCategories = new List<IPriceCategory>();
                RemovalTypesJson = @"CurrLossTyp.json";
                SumUpCredentialsJson = @"SumUpLogin.json";
                CopertoCfg = Path.Combine(CopertoPath, CopertoConfigName);
                iikoCardAddress = "";
                LoyaltySystemAddress = "";
                iikoCardLogin = "";
                iikoCardPassword = "";
                #endregion Particular Paths
                
                CopertoRevision = randomValue;
                DiscountsRevision = randomValue;
                PriceCategoriesRevision = randomValue;
                RemovalTypesRevision = randomValue;
                BanquetsRevision = randomValue;
                StopListRevision = randomValue;
                TotalRevision = randomValue;
                OptionsRevision = randomValue;
                DeliverySettingsRevision = randomValue;
                SousChefRevision = randomValue;
                SbpConnected = false;
                SmartSbpConnected = false;
                GetBanquets = true;
                ComoConnected = false;
                VivaWalletConnected = false;
                AdyenConnected = false;
                LastZReport = DateTime.Now;
                
                // Debug logging stays off unless the config's first line turns it on.
                DebugMode = false;

                #region Read Config file
                
                // Each value re-reads the whole file. A file with fewer than eight lines throws on
                // indexing, and the catch at the end of MainAsync then takes over, skipping the
                // rest of startup.
                if (File.Exists(ConfigPath))
                {
                    // Convert.ToBoolean accepts "True" and "False" in any case, which is the form
                    // bool.ToString writes back further down.
                    DebugMode = Convert.ToBoolean(File.ReadAllLines(ConfigPath)[0]);

                    if (DebugMode)
                        OriginalDebugMode = DebugMode;

                    DisplayRelativeNumberOfModifiers = Convert.ToBoolean(File.ReadAllLines(ConfigPath)[1]);
                    GetBanquets = Convert.ToBoolean(File.ReadAllLines(ConfigPath)[2]);
                    PrintCodePage = Convert.ToString(File.ReadAllLines(ConfigPath)[3]);
                    // Stored as 0 or 1: "0" means PayOnWaiter is true. The write-back uses
                    // Convert.ToInt32(!PayOnWaiter), so true is stored as "0" again.
                    PayOnWaiter = (Convert.ToString(File.ReadAllLines(ConfigPath)[4]) == "0");
                    OrdersUpdatePeriod = Convert.ToInt32(File.ReadAllLines(ConfigPath)[5]);
                    // Seconds to milliseconds, e.g. "90" gives 90000.
                    MenuUpdatePeriod = Convert.ToInt32(File.ReadAllLines(ConfigPath)[6]) * 1000;
                    // Any text other than "0" keeps AutoUpdate on. The write-back stores 1 or 0.
                    AutoUpdate = !(Convert.ToString(File.ReadAllLines(ConfigPath)[7])=="0");
                    NightLog();

                    // Both branches leave these four empty, so the condition guarding the rewrite
                    // below holds and the config is written back in normalized form.
                    iikoCardAddress = string.Empty;
                    LoyaltySystemAddress = string.Empty;
                    iikoCardLogin = string.Empty;
                    iikoCardPassword = string.Empty;

                    // The ninth line is optional; a shorter file leaves BillQRcode empty.
                    BillQRcode = File.ReadAllLines(ConfigPath).Length > 8 ? Convert.ToString(File.ReadAllLines(ConfigPath)[8]) : string.Empty;
                }
                else
                {
                    Log("Could not find configuration file. Please contact with support...");
                }
                #endregion Read Config file

                if (AutoUpdate) Task.Run(() => Common.CheckForUpdate());   // off the start path: a slow update service holds nothing back
                
                // A bill QR code of "Dynamic" is a mode, not a code: it sets DynamicQRcodeType to
                // 2 and clears BillQRcode. Any other value leaves the type at 0.
                DynamicQRcodeType = 0;
                if (BillQRcode == "Dynamic") DynamicQRcodeType = 2;
                if (BillQRcode == "Dynamic") { BillQRcode = ""; }
                
                RefsTimer.Start();

                // Only the second line of CopertoCfg is used here, read as CommonMenu.
                if (File.Exists(CopertoCfg))
                {
                    CommonMenu = Convert.ToBoolean(File.ReadAllLines(CopertoCfg)[1]);
                }
                
                // The entities and images folders are created before the reference loaders below
                // can use them.
                if (!Directory.Exists(EntitiesStoragePath))
                {
                    Directory.CreateDirectory(EntitiesStoragePath);
                }
                
                if (!Directory.Exists(ImagesPath))
                {
                    Directory.CreateDirectory(ImagesPath);
                }

                #region Write Config File
                
                // When ConfigPath was missing, this creates it from the defaults. The nine values
                // are written in the order they are read, e.g. PayOnWaiter true gives "0",
                // MenuUpdatePeriod 120000 gives "120", and AutoUpdate true gives "1".
                if (iikoCardAddress.Equals(string.Empty) || LoyaltySystemAddress.Equals(string.Empty) ||
                    iikoCardLogin.Equals(string.Empty) || iikoCardPassword.Equals(string.Empty))
                {
                    File.WriteAllLines(ConfigPath, new[]
                    {
                        DebugMode.ToString(), DisplayRelativeNumberOfModifiers.ToString(), GetBanquets.ToString(), 
                        PrintCodePage, Convert.ToInt32(!PayOnWaiter).ToString(), OrdersUpdatePeriod.ToString(), 
                        (MenuUpdatePeriod/1000).ToString(),Convert.ToInt32(AutoUpdate).ToString(),BillQRcode
                    });
                }
                
                #endregion Write Config File
                
                TimedTransactions.Clear();
                
                // Sections are loaded with their ext tables first. Subscription then fills
                // AllOrders with the open orders before subscribing to changes.
                GetSections();
                Subscription();

                // This is the first await in MainAsync, so from here on the code may run on a pool
                // thread rather than the STA start thread.
                await GetWaiters();
                ABPins.Add("-555");

                GetExtReference();
                GetRevisions();
                
                // Delivery data is loaded only while the delivery system reports itself active.
                if(DeliverySystem.Instance.IsActive)
                {
                    GetExtDelivery();
                }

                GetABPins();
                ManageOptions();
                GetRemovalTypes();
                GetPriceCategories();

                //Writes plugin Port in file for Smart Monitoring app to read
                if (PluginPort != 32100)
                {
                    File.WriteAllText(@"C:\\Program Files\\Smart\\ServerPort.txt", PluginPort.ToString());
                }
                
                // The timers start only after the lists and references they work on are loaded.
                TransactionTimer.Start();
                BlockingTimer.Start();
                LockingOrdersTimer.Start();
                Threads.StartRefsTimer(MenuUpdatePeriod);
                // The callback runs on the UI dispatcher, where SynchronizationContext.Current is
                // the dispatcher's. ObserveOn therefore delivers every MenuUpdatePeriod tick of
                // OrdRefsTimer on that dispatcher thread. Dispose ends it through ObservableTimer.
                onIdle(() =>
                {
                    ObservableTimer = Observable
                        .Interval(TimeSpan.FromMilliseconds(MenuUpdatePeriod))
                        .ObserveOn(SynchronizationContext.Current)
                        .Subscribe(_ => OrdRefsTimer(null, null));
                });
                
                // Runs last, so devices can connect only once state is loaded. A port already in
                // use throws here into the catch below.
                RunPlugin();
            }

            catch (Exception e)
            {
                // Debug mode is switched on before logging, so this error and all later ones are
                // also written to the log file.
                DebugMode = true;
                Log("SmartOrderPlugin Main Error: " + e.Message + "\n" + e.StackTrace);
            }

        }
        
        /// <summary>
        /// Stops any previous listener and binds all IPv4 interfaces on PluginPort. It then accepts
        /// connections on a background thread, which cannot keep the process alive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RunPlugin()
        {
            _listener?.Stop();
            _listener = new TcpListener(IPAddress.Any, PluginPort);
            _listener.Start();
            // The thread gets this local rather than the static, so replacing or clearing
            // _listener later does not change which listener it accepts on.
            var listener = _listener;
            new Thread(() => Listen(listener)) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Static so Dispose can stop it. Stopping the listener makes the blocking accept throw,
        /// which ends Listen.
        /// </summary>
        private static TcpListener _listener;

        /// <summary>
        /// Takes the waiters' devices on PluginPort until Dispose stops the listener; each connection is one message and its answer.
        /// </summary>
        private static void Listen(TcpListener listener)
        {
            try
            {
                // Blocks on each accept, records the client, and serves it on a pool thread, so
                // one slow device never delays the next accept. The exceptions a stopped listener
                // raises end the loop without logging.
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    lock (_clients) _clients.Add(client);
                    ThreadPool.QueueUserWorkItem(_ => Serve(client));
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException) { }   // stopped
        }

        /// <summary>
        /// Serves one connection through OrderFilters2.Serve on its stream. The finally block
        /// closes it and removes it from _clients even after an error, so Dispose only sweeps
        /// connections still open.
        /// </summary>
        private static void Serve(TcpClient client)
        {
            try
            {
                new OrderFilters2().Serve(client.GetStream());
            }
            catch (Exception e)
            {
                Log("SmartOrderPlugin::Serve Error: " + e.Message + "\n" + e.StackTrace);
            }
            finally
            {
                client.Close();
                lock (_clients) _clients.Remove(client);
            }
        }

        /// <summary>
        /// This overload only warns when CopertoCfg is missing and otherwise does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MenuButtonClick(IViewManager vm, IReceiptPrinter printer)
        {
            if (!File.Exists(path: CopertoCfg))
            {
                vm.ShowOkPopup(@"Setup Refused", @"Please Run Configuration Plugin");
            }
        }
        
        /// <summary>
        /// Refuses with a popup until the Coperto config file exists; otherwise opens the settings
        /// window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MenuButtonClick((IViewManager, IReceiptPrinter) callback)
        {
            if (!File.Exists(path: CopertoCfg))
            {
                callback.Item1.ShowOkPopup(@"Setup Refused", @"Please Run Configuration Plugin");
            }
            else ShowMenuButtonWindow();
        }

        /// <summary>
        /// Creates a new window on every click; the field keeps only the latest.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowMenuButtonWindow()
        {
            _menuButtonWindow = new MenuButtonWindow(BillQRcode, PluginVersion);
            _menuButtonWindow.Show();
        }

        /// <summary>
        /// Picks one IPv4 address, by preference: the first DNS host address outside 169.254.x.x,
        /// then an address of an up Ethernet interface, then an up interface whose name contains
        /// "WiFi", then an up Wireless80211 interface, then any up interface. It returns "0" when
        /// none is found or on any error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetIPAddresses()
        {
            try
            {
                // Excludes link-local addresses, which an adapter gives itself when it has no
                // configured address.
                IPAddress address = (from entry in Dns.GetHostEntry(Dns.GetHostName()).AddressList
                    where entry.AddressFamily == AddressFamily.InterNetwork && !entry.ToString().StartsWith("169.254")
                    select entry).FirstOrDefault();

                if (address != null)
                {
                    return address.ToString();
                }

                // Walks every up Ethernet interface and returns the first non-empty IPv4 address
                // found.
                foreach (var ethernetAddresses in from n in NetworkInterface.GetAllNetworkInterfaces()
                    where n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                    select (from f in n.GetIPProperties().UnicastAddresses
                        where f.Address.AddressFamily == AddressFamily.InterNetwork
                        select f.Address.ToString()))
                {
                    foreach (var ethernetAddress in ethernetAddresses.Where(a => !string.IsNullOrEmpty(a)))
                    {
                        return ethernetAddress;
                    }
                }

                // Only the first matching interface is looked at. If it has no IPv4 address, the
                // inner FirstOrDefault gives null, the "is { }" pattern fails, and the next step
                // runs.
                if ((from n in NetworkInterface.GetAllNetworkInterfaces()
                     where n.OperationalStatus == OperationalStatus.Up && n.Name.Contains("WiFi")
                     select (from f in n.GetIPProperties().UnicastAddresses
                      where f.Address.AddressFamily == AddressFamily.InterNetwork
                      select f.Address.ToString()).FirstOrDefault()).FirstOrDefault() is { } wifiAddress)
                {
                    return wifiAddress;
                }

                // Same as the WiFi step, but matched on interface type instead of name.
                if ((from n in NetworkInterface.GetAllNetworkInterfaces()
                     where n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211
                     select (from f in n.GetIPProperties().UnicastAddresses
                      where f.Address.AddressFamily == AddressFamily.InterNetwork
                      select f.Address.ToString()).FirstOrDefault()).FirstOrDefault() is { } wirelessAddress)
                {
                    return wirelessAddress;
                }

                // Takes the first IPv4 address of each up interface and skips interfaces that have
                // none.
                IEnumerable<string> upAddresses = from n in NetworkInterface.GetAllNetworkInterfaces()
                    where n.OperationalStatus == OperationalStatus.Up
                    select (from f in n.GetIPProperties().UnicastAddresses
                        where f.Address.AddressFamily == AddressFamily.InterNetwork
                        select f.Address.ToString()).FirstOrDefault();
                foreach (var upAddress in from a in upAddresses
                                      where !string.IsNullOrEmpty(a)
                                      select a)
                {
                    return upAddress;
                }

                // "0" is returned instead of null when no interface has an IPv4 address.
                return "0";
            }

            catch (Exception e)
            {
                Log("SmartOrderPlugin::GetIPAddresses Error:  " + e.Message + "\n" + e.StackTrace);
                return "0";
            }
        }
        
        /// <summary>
        /// Rebuilds Sections from the restaurant's sections. Without an explicit restaurant, it
        /// uses the selected one when section timelines are on, and otherwise the first in
        /// GetRestaurants. With withRefs, each section's ext table is loaded through
        /// ClientElements; a failure there is logged and the section is still added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GetSections(bool withRefs = true, IRestaurant rest = null)
        {
            // The static has no initializer, so the list is created on first use.
            if (Sections == null)
                Sections = new List<Section>();

            if (rest == null)
                rest = PluginContext.Operations.RestaurantSectionsTimelinesEnabled
                    ? PluginContext.Operations.GetSelectedRestaurant()
                    : PluginContext.Operations.GetRestaurants()[0];

            var sect = from s in rest.Sections select s;

            // The list is cleared in place, so anything holding the same list instance sees the
            // new sections.
            Sections.Clear();
            foreach (var section in sect)
            {
                Section newSection = new Section
                {
                    DefaultDeliveryType = section.DefaultDeliveryType,
                    SectionId = section.Id,
                    SectionName = section.Name
                };

                try
                {
                    if (withRefs)
                    {
                        ClientElements.GetExtTable(section);
                    }
                }

                catch (Exception e)
                {
                    Log("SmartOrderPlugin::GetSections Error getting Ext Table: " + e.Message + "\n" +
                        e.StackTrace);
                }

                Sections.Add(newSection);
            }
        }
        
        /// <summary>
        /// Reloads waiters, references, revisions and delivery data on a pool task, so the host's
        /// notification thread returns at once. The outer catch only covers starting the task;
        /// errors in the reload are logged by the inner one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnSettingsChanged(object a)
        {
            try
            {
                Task.Run(async () =>
                {
                    try
                    {
                        _logDate = DateTime.Now;
                        _refTime = DateTime.Now;

                        // Subscription assigns DeliverySettingsChanged last, so after startup this
                        // disposes that subscription. Each later settings change disposes the
                        // replacement made on the next line.
                        _subscription.Dispose();
                        _subscription = PluginContext.Notifications.DeliverySettingsChanged.Subscribe(   // the one disposed above, anew
                            ds => { GetExtDelivery(); GetDeliverySystem(ds); },
                            e => { Log("OnDeliverySettingsChanged Error: " + e.Message + "\n" + e.StackTrace); });

                        if (Banquets == null)
                            Banquets = new List<IReserve>();

                        // Same reload order as in MainAsync after GetWaiters.
                        await GetWaiters();
                        ABPins.Add("-555");

                        GetExtReference();
                        GetRevisions();

                        if (DeliverySystem.Instance.IsActive)
                        {
                            GetExtDelivery();
                        }
                    }

                    catch (Exception e)
                    {
                        Log("SmartOrderPlugin::SettingsChanged Error: " + e.Message + "\n" + e.StackTrace);
                    }
                });
            }

            catch (Exception e)
            {
                Log("SmartOrderPlugin::SettingsChanged Error: " + e.Message + "\n" + e.StackTrace);
            }
        }
        
        /// <summary>
        /// First adds every order that is currently open to AllOrders. An open order is not deleted
        /// with write-off, has no precheque printed, and is neither Closed nor Deleted. It then
        /// subscribes to host notifications; each assignment to _subscription also lands in
        /// _subscriptions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Subscription()
        {
            try
            {
                IEnumerable<IOrder> openOrders =
                    from o in PluginContext.Operations.GetOrders()
                    where o.DeletedWithWriteoff == DeletionType.NotDeleted &&
                          o.PrechequeInfo.PrechequePrintDate == null &&
                          o.Status != OrderStatus.Closed &&
                          o.Status != OrderStatus.Deleted
                    select o;

                // Orders added from this snapshot keep the Order's default Revision; revisions are
                // counted only from change notifications.
                foreach (IOrder iOrder in openOrders)
                {
                    Order newOrder = new Order(iOrder);
                    AllOrders.Add(newOrder);
                }

                // Under InternalConfig.LockOrders, which covers the whole if/else, the order's
                // revision is raised: 1 on first sight, then +1. The old AllOrders entry is
                // replaced if the order is still open, and the order is always queued to Threads.
                // Example: a second change after its precheque is printed gives revision 2,
                // removes it from AllOrders, and still queues it.
                _subscription = PluginContext.Notifications.OrderChanged.Subscribe(
                    ord =>
                    {
                        lock (InternalConfig.LockOrders)
                        if (ord.Entity != null)
                        {
                            var revision = OrderRevisions.AddOrUpdate(ord.Entity.Id, 1, (id, r) => r + 1);
                            if (AllOrders.Find(iord => iord.OrderId == ord.Entity.Id) != null)
                            {
                                AllOrders.RemoveAll(tc => tc.OrderId == ord.Entity.Id);
                            }
                            if ((ord.Entity.DeletedWithWriteoff == DeletionType.NotDeleted) &&
                                     (ord.Entity.PrechequeInfo.PrechequePrintDate == null) &&
                                     (ord.Entity.Status != OrderStatus.Closed) &&
                                     (ord.Entity.Status != OrderStatus.Deleted))
                            {
                                Order newOrder = new Order(ord.Entity);
                                newOrder.Revision = revision;
                                AllOrders.Add(newOrder);
                            }
                            Threads.EnqueueOrder(ord.Entity);
                        }
                        else
                        {
                            Log("OnOrdersChanged entity is null");
                        }
                    }, e => { Log("OnOrdersChanged Error: " + e.Message + "\n" + e.StackTrace); }
                );

                // Delivery orders follow the same steps and share OrderRevisions and AllOrders
                // with ordinary orders, keyed by order id.
                _subscription = PluginContext.Notifications.DeliveryOrderChanged.Subscribe(
                    ord =>
                    {
                        lock (InternalConfig.LockOrders)
                        if (ord.Entity != null)
                        {
                            var revision = OrderRevisions.AddOrUpdate(ord.Entity.Id, 1, (id, r) => r + 1);
                            if (AllOrders.Find(iord => iord.OrderId == ord.Entity.Id) != null)
                            {
                                AllOrders.RemoveAll(tc => tc.OrderId == ord.Entity.Id);
                            }
                            if ((ord.Entity.DeletedWithWriteoff == DeletionType.NotDeleted) &&
                                     (ord.Entity.PrechequeInfo.PrechequePrintDate == null) &&
                                     (ord.Entity.Status != OrderStatus.Closed) &&
                                     (ord.Entity.Status != OrderStatus.Deleted))
                            {
                                Order newOrder = new Order(ord.Entity);
                                newOrder.Revision = revision;
                                AllOrders.Add(newOrder);
                            }
                            Threads.EnqueueOrder(ord.Entity);
                        }
                        else
                        {
                            Log("OnOrdersChanged Delivery entity is null");
                        }
                    }, e => { Log("OnOrdersChanged Delivery Error: " + e.Message + "\n" + e.StackTrace); }
                );

                // A reserve change only sets GetBanquets; the reserves themselves are reloaded
                // elsewhere.
                _subscription = PluginContext.Notifications.ReserveChanged.Subscribe(
                    res => { GetBanquets = true; },
                    e => { Log("OnReservesChanged Error: " + e.Message + "\n" + e.StackTrace); }
                );

                _subscription = PluginContext.Notifications.UserChanged.Subscribe(
                     usr => { GetWaiters(false); },
                     e => { Log("OnUsersChanged Error: " + e.Message + "\n" + e.StackTrace); });

                // A product change refreshes remaining amounts for that product, a group change
                // for its root group, and a menu change for everything.
                _subscription = PluginContext.Notifications.ProductChanged.Subscribe(
                    prod => { GetRemainingAmounts(true, prod); },
                    e => { Log("OnProductsChanged Error: " + e.Message + "\n" + e.StackTrace); });

                _subscription = PluginContext.Notifications.ProductGroupChanged.Subscribe(
                    a => { GetRemainingAmounts(true, null, a.Entity.RootGroup.Id); },
                    e => { Log("OnProductGroupChanged Error: " + e.Message + "\n" + e.StackTrace); });

                _subscription = PluginContext.Notifications.MenuChanged.Subscribe(
                    a => { GetRemainingAmounts(true, null); },
                    e => { Log("OnProductMenuChanged Error: " + e.Message + "\n" + e.StackTrace); });

                _subscription = PluginContext.Notifications.MenuStructureChanged.Subscribe(
                    a => { GetRemainingAmounts(true, null); },
                    e => { Log("OnMenuStructureChanged Error: " + e.Message + "\n" + e.StackTrace); });

                // Each reference change stamps _refTime and then calls GetExtReference with a
                // different set of positional flags for each kind of change.
                _subscription = PluginContext.Notifications.DiscountTypeChanged.Subscribe(
                    a => { _refTime = DateTime.Now; GetExtReference(false, false, false, true); },
                    e => { Log("OnDiscountTypeChanged Error: " + e.Message + "\n" + e.StackTrace); });

                _subscription = PluginContext.Notifications.PriceCategoryChanged.Subscribe(
                    a => { GetPriceCategories(); _refTime = DateTime.Now; GetExtReference(false, false, false, false, false, true); },
                    e => { Log("OnPriceCategoryChanged Error: " + e.Message + "\n" + e.StackTrace); });

                _subscription = PluginContext.Notifications.SizeChanged.Subscribe(
                    a => { _refTime = DateTime.Now; GetExtReference(true); },
                    e => { Log("OnSizeChanged Error: " + e.Message + "\n" + e.StackTrace); });

                _subscription = PluginContext.Notifications.TechCardChanged.Subscribe(
                    a => { _refTime = DateTime.Now; GetExtReference(false, true); },
                    e => { Log("OnTechCardChanged Error: " + e.Message + "\n" + e.StackTrace); });

                _subscription = PluginContext.Notifications.ScaleChanged.Subscribe(
                    a => { _refTime = DateTime.Now; GetExtReference(true); },
                    e => { Log("OnScaleChanged Error: " + e.Message + "\n" + e.StackTrace); });

                _subscription = PluginContext.Notifications.RemovalTypeChanged.Subscribe(
                    a => { _refTime = DateTime.Now; GetExtReference(false, false, true); GetRemovalTypes(); },
                    e => { Log("OnRemovalTypeChanged Error: " + e.Message + "\n" + e.StackTrace); });

                _subscription = PluginContext.Notifications.TerminalChanged.Subscribe(
                    a => { _refTime = DateTime.Now; GetExtReference(); },
                    e => { Log("OnTerminalChanged Error: " + e.Message + "\n" + e.StackTrace); });

                _subscription = PluginContext.Notifications.TerminalGroupChanged.Subscribe(
                    a => { _refTime = DateTime.Now; GetExtReference(); },
                    e => { Log("OnTerminalGroupChanged Error: " + e.Message + "\n" + e.StackTrace); });

                _subscription = PluginContext.Notifications.RestaurantSectionChanged.Subscribe(
                    a => { _refTime = DateTime.Now; GetExtReference(); },
                    e => { Log("OnRestaurantSectionChanged Error: " + e.Message + "\n" + e.StackTrace); });

                _subscription = PluginContext.Notifications.TableChanged.Subscribe(
                    a => { _refTime = DateTime.Now; GetExtReference(); },
                    e => { Log("OnTableChanged Error: " + e.Message + "\n" + e.StackTrace); });

                // Must stay the last subscription made here, because OnSettingsChanged disposes
                // and replaces whatever _subscription holds last.
                _subscription = PluginContext.Notifications.DeliverySettingsChanged.Subscribe(
                    ds => { GetExtDelivery(); GetDeliverySystem(ds); },
                    e => { Log("OnDeliverySettingsChanged Error: " + e.Message + "\n" + e.StackTrace); }
                );
            }

            catch (Exception e)
            {
                // A failure partway leaves the subscriptions made so far in place; they are
                // already owned by _subscriptions.
                Log("OnOrdersChanged Error: " + e.Message + "\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Opening and closing queue the same work on the pool, so the two-second pause in
        /// ReportOnCafeSession never holds the host's notification.
        /// </summary>
        [UsedImplicitly]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReportOnCafeSessionClosing(IReceiptPrinter printer, IViewManager manager)
        {
            ThreadPool.QueueUserWorkItem(e => ReportOnCafeSession());
        }
        
        [UsedImplicitly]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReportOnCafeSessionOpening(IReceiptPrinter printer, IViewManager manager)
        {
            ThreadPool.QueueUserWorkItem(e => ReportOnCafeSession());
        }

        /// <summary>
        /// Turns debug logging on for the rest of the run and waits two seconds. If a staged update
        /// exists and AutoUpdate is on, it swaps assemblies and starts the updater. It then
        /// notifies the delivery system, reloads delivery data if active, and restarts the WPF
        /// dispatcher.
        /// </summary>
        [UsedImplicitly]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReportOnCafeSession()
        {
            try
            {
                DebugMode = true;
                Thread.Sleep(2000);

                try
                {
                    if (File.Exists(new_plugin) && AutoUpdate)
                    {

                        // Only one backup is kept: any earlier ".old" is deleted before the
                        // running assembly is renamed to it.
                        if (File.Exists(Assembly.GetExecutingAssembly().Location + ".old"))
                        {
                            File.Delete(Assembly.GetExecutingAssembly().Location + ".old");
                        }

                        // The running assembly is renamed rather than overwritten, which frees its
                        // path for the staged file.
                        File.Move(Assembly.GetExecutingAssembly().Location,
                            (Assembly.GetExecutingAssembly().Location + ".old"));
                        File.Move(new_plugin, Assembly.GetExecutingAssembly().Location);
                        File.Delete(new_plugin);

                        // PluginName contains a backslash, so this moves
                        // EntitiesStoragePath\SmartCompany\SmartOrder.dll to a ".old" name in the
                        // same folder.
                        File.Move(EntitiesStoragePath + @"\" + PluginName + ".dll",
                            EntitiesStoragePath + @"\" + PluginName + ".old");
                        System.Diagnostics.Process.Start(plug_updater);
                    }
                }

                catch (Exception er)
                {
                    Log("SmartOrderPlugin::ReportOnCafeSession Updater Error: " + er.Message + "\n" +
                        er.StackTrace);
                }

                DeliverySystem.Instance.OnCloseSession();

                if (DeliverySystem.Instance.IsActive)
                {
                    GetExtDelivery();
                }

                // Only one WPF Application can exist per AppDomain, so the current one is shut
                // down before a new one is created.
                ShutdownUiDispatcher();
                InitializeUiDispatcher();
            }

            catch (Exception e)
            {
                DebugMode = true;
                Log("SmartOrderPlugin::ReportOnCafeSession Error: " + e.Message + "\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Refreshes backup references and raises _refsUpdating while GetBackupReferences runs. The
        /// Rx interval set up in MainAsync calls it on the UI dispatcher.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OrdRefsTimer(object state, ElapsedEventArgs elapsedEventArgs)
        {
            try
            {
                _refsUpdating = true;
                GetBackupReferences();
                _refsUpdating = false;
            }

            catch (Exception e)
            {
                Log("SmartOrderPlugin::OrdRefsTimer Error: " + e.Message + "\n" + e.StackTrace);
            }
        }
        
        /// <summary>
        /// Every second, drops locks whose UnlockDateTime has passed and rebroadcasts the ids still
        /// locked. Example: two locks, one expired, sends a list of one; with no locks nothing is
        /// sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LockingOrdersTimerElapsed(object state, ElapsedEventArgs elapsedEventArgs)
        {
            try
            {
                LockedOrders.RemoveAll(o => o.UnlockDateTime < DateTime.Now);

                if (LockedOrders.Count > 0)
                {
                    OrdCloToAll();
                }
            }
            
            catch (Exception e)
            {
                DebugMode = true;
                Log("SmartOrderPlugin::LockingOrdersTimerElapsed Error: " + e.Message + "\n" + e.StackTrace);
            }
        }
        
        /// <summary>
        /// Removes the first lock for this order and broadcasts the remaining set. An id that is
        /// not locked changes nothing and sends nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UnlockOrder(Guid orderId)
        {
            if (LockedOrders.Any(o => o.OrderId == orderId))
            {
                LockedOrders.Remove(LockedOrders.Where(o => o.OrderId == orderId).FirstOrDefault());
                OrdCloToAll();
            }
        }
        
        /// <summary>
        /// Moves _logDate to now only when it is more than 90 days old. LogFile is named from
        /// _logDate, not today's date, so one file collects entries until the next start, settings
        /// change or 90-day rollover.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void NightLog()
        {
            try
            {
                if (DateTime.Now.AddDays(-90) > _logDate)
                {
                    _logDate = DateTime.Now;
                }
            }

            catch (Exception e)
            {
                Log("SmartOrderPlugin::NightLog Error: " + e.Message + "\n" + e.StackTrace);
            }
        }
        
        /// <summary>
        /// Tears down in order: stop the timers and the refs loops, wait up to 10 seconds for
        /// Threads.OrdersStat to reach 1, stop the remaining timers, and release all host
        /// subscriptions. It then stops the listener, which ends Listen, and closes any device
        /// connections still open.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            try
            {
                // AutoReset is cleared before Stop, so these timers do not rearm after a tick
                // already running.
                RefsTimer.AutoReset = false;
                LockingOrdersTimer.AutoReset = false;
                LockingOrdersTimer.Stop();
                ObservableTimer?.Dispose();
                RefsTimer.Stop();
                Threads.StopRefsTimer();
                SpinWait.SpinUntil(() => Threads.OrdersStat == 1, 10000);   // the orders handed to Threads are sent
                TransactionTimer.Stop();
                BlockingTimer.Stop();
                // Disposes the start timer, the menu button, every host subscription and the
                // Coperto config watch together.
                _subscriptions.Dispose();
                pluginWorking = false;
                _listener?.Stop();
                _listener = null;
                
                // The lock covers the whole loop. Serve's finally block, which removes a client
                // under the same lock, waits until the sweep finishes, so the list does not change
                // while it is enumerated.
                lock (_clients)
                foreach (TcpClient client in _clients.Where(a => true))
                {
                    client.Close();
                }

                try
                {
                    _clients.Clear();
                }

                catch (Exception e)
                {
                    Log("SmartOrderPlugin::Dispose Error: " + e.Message + "\n" + e.StackTrace);
                }
            }

            catch (Exception e)
            {
                Log("SmartOrderPlugin::Dispose Error: " + e.Message + "\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Creates a WPF Application on a new STA thread and runs its dispatcher loop there, which
        /// sets Application.Current for onIdle and the windows. The caller waits up to two seconds
        /// for the loop to signal that it is running, then returns either way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InitializeUiDispatcher()
        {
            ManualResetEvent waitHandle = new ManualResetEvent(false);

            Thread thread = new Thread(delegate()
            {
                Application app = new Application();

                // An unhandled dispatcher exception also releases the wait, so the caller is not
                // held for the full timeout.
                app.DispatcherUnhandledException += delegate { waitHandle.Set(); };

                // Queued before Run, so it executes, and sets the handle, only once the dispatcher
                // loop is actually processing.
                Dispatcher.CurrentDispatcher.BeginInvoke((Action) delegate { waitHandle.Set(); });

                app.Run();
            });

            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            waitHandle.WaitOne(TimeSpan.FromSeconds(2));
        }

        /// <summary>
        /// Marshals Shutdown(0) onto the Application's own thread and blocks until it has run. The
        /// app.Run call on that thread then returns and the thread ends.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ShutdownUiDispatcher()
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(delegate
            {
                Application.Current.Shutdown(0);
            }));
        }

        /// <summary>
        /// Serializes appends to the log file from timers, pool threads and host notifications.
        /// </summary>
        internal static readonly object LogLock = new object();

        /// <summary>The day's log file (written under LogLock).</summary>
        internal static string LogFile => Path.Combine(PluginConfigsPath, "SmartOrder_" + _logDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ".log");

        /// <summary>
        /// Always sends the message to the host log at Error level. Only while DebugMode is on does
        /// it also append a line, timestamped to the millisecond in invariant culture, to the
        /// current LogFile. Any failure is swallowed, so logging never throws into a caller or an
        /// error handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Log(string message)
        {
            try
            {
                PluginContext.Log.Error(message);

                if (!DebugMode)
                    return;

                lock (LogLock)
                {
                    // The folder is recreated on every write, so an append still works if the
                    // folder has been removed.
                    Directory.CreateDirectory(PluginConfigsPath);
                    File.AppendAllText(LogFile,
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + message + Environment.NewLine);
                }
            }

            catch
            {
            }
        }

        /// <summary>
        /// Queues the action on the WPF dispatcher at ApplicationIdle priority, so it runs only
        /// when nothing more urgent is pending. If no Application exists yet, it creates one first.
        /// It returns without waiting for the action.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void onIdle(Action action)
        {
            if (Application.Current == null)
            {
                InitializeUiDispatcher();
            }

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, action);
        }

        /// <summary>
        /// Serializes the locked order ids as a JSON array, e.g. two locks give a two-element array
        /// of GUID strings. It sends this under SmartOrderLocking through both the current and the
        /// legacy notification channels, so clients on either channel get the same set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OrdCloToAll()
        {
            var json = JsonConvert.SerializeObject(LockedOrders.Select(o => o.OrderId));
            PluginContext.Notifications.SendNotificationToAllClients(SmartOrderLocking, json);
            PluginContext.LegacyNotifications.SendNotificationToAllClients(SmartOrderLocking, json);
        }
    }
}
