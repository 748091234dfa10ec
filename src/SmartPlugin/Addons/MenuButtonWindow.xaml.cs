/*
 * Shows a QR code with connection usage and a company label, and closes after ten seconds or on a
 * button click. The constructor fetches usage counts and turns the QR JSON into a label: either a
 * company name plus any active delivery numbers found in item names, or an INN for cover-code
 * payloads. If that step fails, only the usage text changes and the error is logged. The image is
 * still loaded from a link built from the escaped QR text.
 */
using Resto.Front.Api;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using SmartPlugin.Utils;

namespace SmartPlugin.Addons
{
    /// <summary>
    /// Логика взаимодействия для MenuButtonWindow.xaml
    /// </summary>
    public partial class MenuButtonWindow : Window
    {
        public System.Timers.Timer CountTimer;
        public int remainingUses = 0;
        public MenuButtonWindow(string qr, string version)
        {
            InitializeComponent();
            try
            {
                Version.Text = version.ToString();
                ConnectedData dat = SmartPlugin.Utils.dataGetter.requestAPI();
                Connected.Text = dat.numberOfUses + "/" + dat.maximumNumberOfUses;
                // With 3 used of 10, the label reads 3/10 and remainingUses is 7.
                remainingUses = dat.maximumNumberOfUses - dat.numberOfUses;
                if (!qr.Contains("covercodedata"))
                {
                    SmartPlugin.Utils.QROffSignNew createdInvoice = Newtonsoft.Json.JsonConvert.DeserializeObject<SmartPlugin.Utils.QROffSignNew>(qr);
                    Company.Text = createdInvoice.name;
                    var orderData = createdInvoice.items.Where(item=>item.name is not null);
                    var orderNames = orderData.Select(item => item.name.ToLowerInvariant());
                    foreach (var delivery in PluginContext.Operations.GetActiveDeliveryOrders())
                    {
                        if (delivery is null) continue;
                        if (delivery.Number is null) continue;
                        // A delivery matches when its lowercased number appears anywhere in a
                        // lowercased item name, so an item named order 12345 appends " 12345" to
                        // the label.
                        if (orderNames.Any(name => name.Contains(delivery.Number.ToLowerInvariant()))) {
                            Company.Text += " " + delivery.Number;
                        }
                    }
                    // A 50-character label becomes its first 45 characters plus "...", 48
                    // characters in total.
                    if (Company.Text.Length > 48)
                    {
                        Company.Text = Company.Text.Substring(0, 45) + "...";
                    }
                }
                else {
                    // Cover-code payloads use the same JSON type, but only the inn of its result
                    // is shown.
                    SmartPlugin.Utils.CoverResponseResult coverResult = Newtonsoft.Json.JsonConvert.DeserializeObject<SmartPlugin.Utils.QROffSignNew>(qr).result;
                    Company.Text = coverResult.inn;
                }
            }
            catch (Exception ex) {
                Connected.Text = "Данные недоступны";
                PluginContext.Log.Error("Подключение сломалось!"+Environment.NewLine+ex.ToString());
            }
            string QR = qr.Replace("\\", "");
            // Backslashes are stripped first, and beyond 260 characters a fixed owner field is
            // also removed to shorten the link.
            if(QR.Length>260)
                QR = QR.Replace("\",\"owner\":\"Агент\"","");
            QR = Uri.EscapeDataString(QR);
            string url = "https://storage.example/i/qr-design-main";
            // The stage design is chosen when the billing URI contains "stage" in any letter case.
            if (ClientSettings.BillingServiceUri != null && ClientSettings.BillingServiceUri.ToLowerInvariant().Contains("stage"))
                url = "https://storage.example/i/qr-design-stage";
            string downloadURL = "https://pay.example/qr/v2/qrcode.jpg?url=" + QR + "&design=" + url;
            BitmapImage logo = new BitmapImage();
            logo.BeginInit();
            logo.UriSource = new Uri(downloadURL);
            logo.EndInit();
            qrImage.Source = logo;
            // initialize the timer to wait 10 seconds then close window
            CountTimer = new System.Timers.Timer();
            CountTimer.Interval = 10000;
            CountTimer.Elapsed += CountTimer_Elapsed;
            CountTimer.Start();
            // However the window closes, the timer goes with it.
            Closed += (s, e) => CountTimer.Dispose();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CountTimer.Dispose();
            Close();
        }

        public void CountTimer_Elapsed(object state, System.Timers.ElapsedEventArgs elapsedEventArgs)
        {
            // Elapsed fires on a thread-pool thread, so stopping the timer and closing the window
            // are marshalled to the window's thread.
            Dispatcher.Invoke(() =>
            {
                CountTimer.Stop();
                Close();
            });
        }
    }
}
