using System.Windows;
using System.Windows.Threading;
using ProductionZoneTemplatesApp.Data.Licensing;

namespace ProductionZoneTemplatesApp;

public partial class App : Application
{
    protected override async void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        // Pasul de licență: închiderea unui dialog nu oprește aplicația (ShutdownMode explicit)
        await LicenseBootstrap.EnsureActivatedOrShutdownAsync();

        // Shutdown() din LicenseBootstrap rulează la prioritate Normal; login-ul, cu prioritate mai mică,
        // nu se mai deschide când licența nu a fost activată
        _ = Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
        {
            ShutdownMode = ShutdownMode.OnLastWindowClose;
            new LoginWindow().Show();
        });
    }
}
