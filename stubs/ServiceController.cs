// A plain stand-in for the Windows Service Control Manager, compiled off Windows in place of the
// System.ServiceProcess.ServiceController package. It reads the machine's services from the file
// that SERVICES_FILE names: one "NAME START KIND" a line, KIND being service or driver.
using System;
using System.IO;
using System.Linq;

namespace System.ServiceProcess {
    public enum ServiceStartMode { Boot, System, Automatic, Manual, Disabled }

    public class ServiceController {
        public string ServiceName { get; private set; }
        public ServiceStartMode StartType { get; private set; }

        public static ServiceController[] GetServices() {
            return Read("service");
        }

        public static ServiceController[] GetDevices() {
            return Read("driver");
        }

        static ServiceController[] Read(string kind) {
            return File.ReadLines(Environment.GetEnvironmentVariable("SERVICES_FILE"))
                .Select(line => line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                .Where(entry => entry[2] == kind)
                .Select(entry => new ServiceController { ServiceName = entry[0], StartType = Enum.Parse<ServiceStartMode>(entry[1]) })
                .ToArray();
        }
    }
}
