/*
 * Checks what startup reads: the sample Settings.xml loads with its values, a missing settings
 * file loads as null, and the licence check refuses both an absent file and a file whose content
 * fails validation. It also checks that the re-check command on the invalid-licence screen keeps
 * the reason and sends no login request. Tests that write or delete License.lic share one path, so
 * they rely on running one at a time.
 */
using System;
using System.IO;
using GalaSoft.MvvmLight.Messaging;
using TotalControlLite.Helpers;
using TotalControlLite.Message;
using TotalControlLite.Model;
using TotalControlLite.ViewModel;
using Xunit;

namespace TotalControlLite.Tests
{
    /// <summary>
    /// What App.OnStartup reads: the settings file and the licence.
    /// </summary>
    public class StartupTests
    {
        private static readonly string LicensePath = Path.Combine(Settings.ConfigFolder, "License.lic");

        [Fact]
        public void SampleSettingsLoadAndMissingFileGivesNull()
        {
            // Settings.xml is read from the test output folder.
            var settings = PersistableObject.Load<Settings>(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.xml"));

            Assert.Equal(3, settings.SystemSettings.SystemTypeID);
            Assert.False(settings.ProxySettings.ProxyEnabled);
            // A new GUID names a file that cannot exist, so Load must return null.
            Assert.Null(PersistableObject.Load<Settings>(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml")));
        }

        [Fact]
        public void LicenceIsRefusedWithoutFileAndWithWrongSignature()
        {
            new Settings().GetConfigPath();
            // File.Delete does nothing when the file is absent, so this just sets up the
            // missing-file case.
            File.Delete(LicensePath);
            var missing = License.License.ValidateLicense();
            try
            {
                // The file now exists, but its content does not pass validation, which makes the
                // second call report it as not valid.
                File.WriteAllText(LicensePath, Convert.ToBase64String(new byte[256]));
                var wrong = License.License.ValidateLicense();

                Assert.False(missing.Success);
                Assert.Contains("No licence file", missing.Message);
                Assert.False(wrong.Success);
                Assert.Contains("not valid", wrong.Message);
            }
            finally
            {
                File.Delete(LicensePath);
            }
        }

        [Fact]
        public void CheckingAgainWhileRefusedKeepsTheReasonAndNoLogin()
        {
            // With no licence file, the view model starts in the refused state.
            File.Delete(LicensePath);
            var viewModel = new InvalidLicenseViewModel(License.License.ValidateLicense());
            bool loginAsked = false;
            var owner = new object();
            Messenger.Default.Register<ShowLoginScreenMessage>(owner, m => loginAsked = true);
            try
            {
                // The re-check runs against the same missing file, so it should again fail and
                // leave the screen as it is.
                viewModel.CheckAgainCommand.Execute(null);

                Assert.False(loginAsked);
                Assert.Contains("No licence file", viewModel.Message);
            }
            finally
            {
                Messenger.Default.Unregister(owner);
            }
        }
    }
}
