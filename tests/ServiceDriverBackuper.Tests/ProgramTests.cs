using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace ServiceDriverBackuper.Tests {
    public class ProgramTests {

        static string Line(string name, string start) {
            // The start digit the test expects is the mode's position in ServiceStartMode, so
            // Manual gives "3".
            return "Reg.exe add \"HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services\\" + name + "\" /v \"Start\" /t REG_DWORD /d \"" + start + "\" /f";
        }

        [Fact]
        public void MainWritesStartOfEveryServiceTemplateAndDriver() {
            var folder = Directory.CreateTempSubdirectory().FullName;
            // A fresh temp folder as working directory lets both relative file names resolve there
            // and keeps Assert.Single from seeing earlier runs.
            Directory.SetCurrentDirectory(folder);
            File.WriteAllLines("services.txt", new[] {
                "UserDataSvc_9c1 Manual service",
                "CDPUserSvc_9c1 Automatic service",
                "Spooler Disabled service",
                "disk Boot driver",
                "Tcpip System driver" });
            Environment.SetEnvironmentVariable("SERVICES_FILE", "services.txt");

            // Main is non-public and static, hence these binding flags.
            Assembly.Load("ServiceDriverBackuper").GetType("ServiceDriverBackuper.Program")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });

            // Expected: a name like UserDataSvc_9c1 also yields a line for the part before the
            // underscore with the same start, and services come before drivers.
            Assert.Equal(new[] {
                "echo Services",
                Line("UserDataSvc", "3"), Line("UserDataSvc_9c1", "3"),
                Line("CDPUserSvc", "2"), Line("CDPUserSvc_9c1", "2"),
                Line("Spooler", "4"),
                "echo Drivers",
                Line("disk", "0"), Line("Tcpip", "1") },
                File.ReadAllLines(Assert.Single(Directory.GetFiles(folder, "BackUp_*.bat"))));
        }
    }
}
