/*
 * Starts the app on a fresh device folder with no server and checks the empty login fields. It
 * then checks that a password reset with a blank email is refused with a prompt, and that back
 * returns to login.
 */
using Xunit;

namespace Quaratia.Tests
{
    public class DeviceJobTests
    {
        [Fact]
        public void FreshStartShowsLoginAndForgotPasswordAsksForTheEmail()
        {
            using var device = new DeviceProcess(Paths.NewFolder("phone"));
            Assert.StartsWith("activity: LoginActivity", device.Start);
            Assert.Contains("loginLayoutEmail EditText \"\" hint=\"Email\"", device.Start);
            Assert.Contains("loginTextPassword EditText \"\" hint=\"Password\"", device.Start);

            Assert.StartsWith("activity: ForgotPasswordActivity", device.Send("click forgotPassword"));
            // The field gets only a space, and the message below shows that this counts as no
            // email.
            device.Send("type forgotPasswordLayoutEmailX ");
            device.Send("click resetButton");
            Assert.Contains("message=\"Please enter the email address of your account.\"", device.Screen());
            device.Send("dialog neutral");
            Assert.StartsWith("activity: LoginActivity", device.Send("back"));
        }
    }
}
