/*
 * These tests cover QSecurity's static state: turning security on and off, Windows-group versus
 * password mode, and password login, change and logout. The tests share one SecurityFolder fixture
 * through their collection and run one at a time. The fixture's Dispose puts back Windows-group
 * mode with security enabled once they finish. StartInPasswordMode switches modes only while
 * security is disabled, because, as the last test checks, a switch is refused below Engineer.
 */
using System;
using System.IO;
using RALNOZA.QTMSecurity;
using Xunit;

namespace Tests.Part009
{
    /// <summary>
    /// QSecurity keeps its config in C:\Talvavan\Common\Security, on Linux the folder C:/Talvavan/Common/Security
    /// beside the program (here beside the tests). These tests run alone and leave the code's defaults there:
    /// Windows-group mode, security enabled.
    /// </summary>
    public sealed class SecurityFolder : IDisposable
    {
        /// <summary>
        /// On Linux "C:" is just a folder name under the base directory.
        /// </summary>
        public readonly string ConfigFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "C:", "Talvavan", "Common", "Security", "Security.config");

        public void Dispose()
        {
            // Security is disabled first, since the mode switch is refused below Engineer.
            QSecurity.EnableSecurity(false);
            QSecurity.SwitchToWindowsGroupMode();
            QSecurity.EnableSecurity(true);
        }
    }

    /// <summary>
    /// ICollectionFixture makes xUnit create one SecurityFolder for the collection and dispose it
    /// after all its tests.
    /// </summary>
    [CollectionDefinition("Part009 security", DisableParallelization = true)]
    public class SecurityCollection : ICollectionFixture<SecurityFolder> { }

    [Collection("Part009 security")]
    public class SecurityTests
    {
        private readonly SecurityFolder folder;

        /// <summary>
        /// xUnit passes in the collection's shared fixture.
        /// </summary>
        public SecurityTests(SecurityFolder folder)
        {
            this.folder = folder;
        }

        private static void StartInPasswordMode(string password)
        {
            QSecurity.EnableSecurity(false);
            QSecurity.SwitchToWindowsGroupMode();
            // The password is given twice, once as the new password and once as its confirmation.
            Assert.True(QSecurity.SwitchToPasswordMode(password, password));
            QSecurity.EnableSecurity(true);
        }

        [Fact]
        public void DisabledSecurityGivesEngineerAndEnablingRecomputes()
        {
            QSecurity.SetAccessLevel(AccessLevel.Operator);
            AccessLevel announced = AccessLevel.Operator;
            // The handler is attached only while security is disabled, so it records the level
            // announced by that change.
            UserAccessLevelChangedEventHandler handler = (s, e) => announced = e.UserAccessLevel;
            QSecurity.UserAccessLevelChanged += handler;
            QSecurity.EnableSecurity(false);
            QSecurity.UserAccessLevelChanged -= handler;

            Assert.True(QSecurity.IsSecurityDisabled);
            Assert.Equal(AccessLevel.Engineer, QSecurity.UserAccessLevel);
            Assert.Equal(AccessLevel.Engineer, announced);

            // While security is disabled the user counts as Engineer, so the mode switch is
            // allowed.
            QSecurity.SwitchToWindowsGroupMode();
            QSecurity.EnableSecurity(true);
            // The user running the tests is in none of the engineer/technician groups.
            Assert.Equal(AccessLevel.Operator, QSecurity.UserAccessLevel);
        }

        [Fact]
        public void PasswordLoginChangeAndLogout()
        {
            StartInPasswordMode("first");
            Assert.Equal(AccessLevel.Operator, QSecurity.UserAccessLevel);
            Assert.True(File.Exists(folder.ConfigFile));

            Assert.False(QSecurity.PasswordLogin("wrong"));
            Assert.True(QSecurity.PasswordLogin("first"));
            Assert.True(QSecurity.LoggedInWithPassword());
            // A wrong old password refuses the change.
            Assert.False(QSecurity.ChangePassword("wrong", "second", "second"));
            Assert.True(QSecurity.ChangePassword("first", "second", "second"));
            // A new application domain reads the saved settings, as the program does when it starts again.
            AppDomain restarted = AppDomain.CreateDomain("restarted", null, AppDomain.CurrentDomain.SetupInformation);
            // The result is passed back through the domain's data, since the callback cannot
            // return a value.
            restarted.DoCallBack(() => AppDomain.CurrentDomain.SetData("logins", QSecurity.PasswordLogin("first") + " " + QSecurity.PasswordLogin("second")));
            Assert.Equal("False True", restarted.GetData("logins"));
            AppDomain.Unload(restarted);

            // After logout the user drops below Technician, and only the changed password logs in.
            Assert.True(QSecurity.PasswordLogout());
            Assert.False(QSecurity.IsTechnician);
            Assert.False(QSecurity.PasswordLogin("first"));
            Assert.True(QSecurity.PasswordLogin("second"));
        }

        [Fact]
        public void ModeSwitchRefusedBelowEngineer()
        {
            StartInPasswordMode("pw");

            // Without a login the user is Operator, so both the mode switch and the password
            // change are refused and password mode remains.
            Assert.False(QSecurity.SwitchToWindowsGroupMode());
            Assert.False(QSecurity.ChangePassword("pw", "x", "x"));
            Assert.True(QSecurity.IsPasswordMode);
        }
    }
}
