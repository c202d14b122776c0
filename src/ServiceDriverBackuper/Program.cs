/*
 * Writes a batch script into the running executable's folder that, when run, sets each service's
 * and driver's registry Start value to the start mode it has now. Main reads all services and
 * devices, takes a suffix from the first service whose name contains "userdatasvc_", and for each
 * service whose name holds that suffix also writes a line for the name before its first
 * underscore. GetServiceStartTypeAsNumber supplies the REG_DWORD digit for every line.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceProcess;

namespace ServiceDriverBackuper {
    class Program {

        static void Main(string[] args) {
            var services    = ServiceController.GetServices();
            var drivers     = ServiceController.GetDevices();
            // First() throws if no service name matches; a name like "UserDataSvc_ab12" yields the
            // suffix "ab12".
            var whoami      = services.Where(p => p.ServiceName.ToLower().Contains("userdatasvc_")).First().ServiceName.Split('_').Last();
            var pathWithExe = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            var thisExeFile = pathWithExe.Split('\\').Last();
            // Removing the file name leaves the directory with its trailing backslash, so names
            // can be appended directly.
            var path        = pathWithExe.Replace(thisExeFile,"");
            // The timestamp follows the current culture's format; spaces, colons and slashes are
            // replaced so it can sit in a file name.
            var currentDate = (DateTime.Now.ToString()).Replace(" ", "_").Replace(":",".").Replace("/",".");
            using (FileStream fs = new FileStream(path + "BackUp_" + currentDate + ".bat", FileMode.Create)) {
                using (StreamWriter writer = new StreamWriter(fs)) {
                    writer.WriteLine("echo Services");
                    foreach (ServiceController service in services) {
                        if (service.ServiceName.Contains(whoami)) {
                            var templateName = service.ServiceName.Split('_').First();
                            var newscript = "Reg.exe add \"HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services\\" + templateName + "\" /v \"Start\" /t REG_DWORD /d \""+ GetServiceStartTypeAsNumber(service) + "\" /f";
                            writer.WriteLine(newscript);
                        }
                        writer.WriteLine("Reg.exe add \"HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services\\" + service.ServiceName + "\" /v \"Start\" /t REG_DWORD /d \"" + GetServiceStartTypeAsNumber(service) +"\" /f");
                    }
                    writer.WriteLine("echo Drivers");
                    foreach(ServiceController driver in drivers) {
                        writer.WriteLine("Reg.exe add \"HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services\\" + driver.ServiceName + "\" /v \"Start\" /t REG_DWORD /d \"" + GetServiceStartTypeAsNumber(driver) + "\" /f");
                    }
                }
            }
        }

        static string GetServiceStartTypeAsNumber(ServiceController service) {
            switch (service.StartType) {
                case ServiceStartMode.Automatic: return "2";
                case ServiceStartMode.Manual:    return "3";
                case ServiceStartMode.Disabled:  return "4";
                case ServiceStartMode.Boot:      return "0";
                case ServiceStartMode.System:    return "1";
                // Any unlisted mode falls back to "0", the same digit as Boot.
                default:                         return "0";
            }
        }
    }
}
