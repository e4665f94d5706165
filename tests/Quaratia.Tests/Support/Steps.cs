namespace Quaratia.Tests
{
    /// <summary>Steps that several jobs begin with, as a user does them on the device.</summary>
    public static class Steps
    {
        public const string ADA = "ada@example.com";

        /// <summary>Cloud sign-in from the login screen, past the walkthrough, to the main screen.</summary>
        public static string SignIn(DeviceProcess device, string email = ADA, string password = "lovelace")
        {
            device.Send("type loginLayoutEmail " + email);
            device.Send("type loginTextPassword " + password);
            if (device.Send("click login_button").Contains("activity: WalkthroughActivity"))
            {
                device.Send("click button_next");
            }
            return device.WaitFor("activity: ValdeRoActivity");
        }

        /// <summary>Business sign-in to host, from the login screen to the enterprise form.</summary>
        public static string EnterHost(DeviceProcess device, string host, string button = "loginUseCloudButton")
        {
            device.Send("click " + button);
            device.Send("type hostText " + host);
            return device.Send("click continueButton");
        }

        /// <summary>Downloads Checkout Flow (the second prototype of My Projects) from its card until its row is ready.</summary>
        public static string DownloadCheckout(DeviceProcess device)
        {
            device.Send("item listView 0");
            device.Send("click settingsMenuIcon#2");
            device.Send("click download");
            return device.WaitFor("progress=120");
        }
    }
}
