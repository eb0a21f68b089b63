using System;
using System.IO;
using RALNOZA.QTMSecurity;
using Xunit;

namespace Tests.Part009
{
    /// <summary>
    /// QSecurity keeps its config in the fixed relative folder C:\Talvavan\Common\Security
    /// (relative on Linux). These tests run alone, in a temporary working folder that holds
    /// that folder in both spellings Mono may use (literal name, or mapped to nested folders
    /// under MONO_IOMAP), so nothing is written outside it.
    /// </summary>
    public sealed class SecurityFolder : IDisposable
    {
        private readonly string previous = Environment.CurrentDirectory;
        public readonly string Root = Path.Combine(Path.GetTempPath(), "Part009_" + Guid.NewGuid().ToString("N"));

        public SecurityFolder()
        {
            Directory.CreateDirectory(Path.Combine(Root, "C:", "Talvavan", "Common", "Security"));
            Environment.CurrentDirectory = Root;
        }

        public void Dispose()
        {
            QSecurity.EnableSecurity(false);
            QSecurity.SwitchToWindowsGroupMode();
            QSecurity.EnableSecurity(true);
            Environment.CurrentDirectory = previous;
            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
                // Under MONO_IOMAP a folder whose name holds backslashes cannot be removed.
            }
        }
    }

    [CollectionDefinition("Part009 security", DisableParallelization = true)]
    public class SecurityCollection : ICollectionFixture<SecurityFolder> { }

    [Collection("Part009 security")]
    public class SecurityTests
    {
        private readonly SecurityFolder folder;

        public SecurityTests(SecurityFolder folder)
        {
            this.folder = folder;
        }

        private static void StartInPasswordMode(string password)
        {
            QSecurity.EnableSecurity(false);
            QSecurity.SwitchToWindowsGroupMode();
            Assert.True(QSecurity.SwitchToPasswordMode(password, password));
            QSecurity.EnableSecurity(true);
        }

        [Fact]
        public void DisabledSecurityGivesEngineerAndEnablingRecomputes()
        {
            QSecurity.SetAccessLevel(AccessLevel.Operator);
            AccessLevel announced = AccessLevel.Operator;
            UserAccessLevelChangedEventHandler handler = (s, e) => announced = e.UserAccessLevel;
            QSecurity.UserAccessLevelChanged += handler;
            QSecurity.EnableSecurity(false);
            QSecurity.UserAccessLevelChanged -= handler;

            Assert.True(QSecurity.IsSecurityDisabled);
            Assert.Equal(AccessLevel.Engineer, QSecurity.UserAccessLevel);
            Assert.Equal(AccessLevel.Engineer, announced);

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
            Assert.Single(Directory.GetFiles(folder.Root, "Security.config", SearchOption.AllDirectories));

            Assert.False(QSecurity.PasswordLogin("wrong"));
            Assert.True(QSecurity.PasswordLogin("first"));
            Assert.True(QSecurity.LoggedInWithPassword());
            Assert.False(QSecurity.ChangePassword("wrong", "second", "second"));
            Assert.True(QSecurity.ChangePassword("first", "second", "second"));

            Assert.True(QSecurity.PasswordLogout());
            Assert.False(QSecurity.IsTechnician);
            Assert.False(QSecurity.PasswordLogin("first"));
            Assert.True(QSecurity.PasswordLogin("second"));
        }

        [Fact]
        public void ModeSwitchRefusedBelowEngineer()
        {
            StartInPasswordMode("pw");

            Assert.False(QSecurity.SwitchToWindowsGroupMode());
            Assert.False(QSecurity.ChangePassword("pw", "x", "x"));
            Assert.True(QSecurity.IsPasswordMode);
        }
    }
}
