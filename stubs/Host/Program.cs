// The stand-in for the Android host (see README): what MainActivity does, on this machine. It starts
// the app and reads commands, one a line, from standard input:
//   tap N | type N TEXT | back | scan TEXT | pick PATH | quit
// After each command it waits until the app is idle and prints the screen.
using System;
using System.IO;
using Math.Shared.Interface;
using Math.Teacher;
using Xamarin.Forms;

namespace Math.Host
{
    public class Phone
    {
        public UiThread Ui { get; } = new UiThread();
        public Screen Screen { get; private set; }

        /// <summary>
        /// MainActivity's start: the platform and its services, then LoadApplication(new App()).
        /// The app starts (OnStart) after the first screen is shown.
        /// </summary>
        public string Start(string dataDir)
        {
            Ui.Invoke(() =>
            {
                HostPlatform.Init(Ui, dataDir);
                Screen = new Screen();
                DependencyService.RegisterSingleton<IShareManager>(new ScreenShareManager(Screen, dataDir));
                new App();
            });
            var welcome = Show();
            Ui.Invoke(() => Application.Current.SendStart());
            return welcome;
        }

        /// <summary>
        /// The screen once the app is idle.
        /// </summary>
        public string Show()
        {
            Ui.WaitIdle(() => Screen.WaitingForUser);
            // Pages that come into view load what they show; the screen waits for that too.
            Ui.Invoke(Screen.UpdateShown);
            Ui.WaitIdle(() => Screen.WaitingForUser);
            return Ui.Invoke(() => Screen.Render());
        }

        /// <summary>
        /// The app leaves the screen: Forms' Sleep, which saves the app's properties.
        /// </summary>
        public void Stop()
        {
            Ui.Invoke(() => Application.Current.SendSleepAsync()).Wait();
        }

        /// <summary>
        /// Carries out one command; the answer is a message, or null when it was done.
        /// </summary>
        public string Do(string line)
        {
            var parts = line.Trim().Split(' ', 3);
            int n = 0;
            switch (parts[0])
            {
                case "tap" when parts.Length > 1 && int.TryParse(parts[1], out n):
                    return Ui.Invoke(() => Screen.Tap(n));
                case "type" when parts.Length > 1 && int.TryParse(parts[1], out n):
                    return Ui.Invoke(() => Screen.Type(n, parts.Length > 2 ? parts[2] : string.Empty));
                case "back":
                    return Ui.Invoke(() => Screen.Back());
                case "scan":
                    return Ui.Invoke(() => Screen.Scan(line.Trim().Substring(4).Trim()));
                case "pick":
                    return Ui.Invoke(() => Screen.Pick(line.Trim().Substring(4).Trim()));
                default:
                    return "commands: tap N | type N TEXT | back | scan TEXT | pick PATH | quit";
            }
        }

        static void Main(string[] args)
        {
            var phone = new Phone();
            var dataDir = Environment.GetEnvironmentVariable("MATH_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "host-data");
            Console.WriteLine(phone.Start(dataDir));
            while (true)
            {
                Console.WriteLine(phone.Show());
                Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null || line.Trim() == "quit") break;
                if (Console.IsInputRedirected) Console.WriteLine(line);
                var message = phone.Do(line);
                if (message != null) Console.WriteLine(message);
                if (message == "(the app closes)") break;
            }
            phone.Stop();
            DependencyService.Get<IMessagingManager>().Release();
        }
    }
}
