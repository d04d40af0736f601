// Stands in for Windows' "net start <service>" and "net stop <service>", through the service
// control manager stand-in. The script "net" beside it runs it; start.sh and test.sh put this
// folder on the PATH.
using System;
using System.ServiceProcess;

static class Net
{
    static int Main(string[] args)
    {
        if (args.Length != 2 || (args[0] != "start" && args[0] != "stop"))
        {
            Console.Error.WriteLine("usage: net start|stop <service name>");
            return 1;
        }
        try
        {
            bool start = args[0] == "start";
            var service = new ServiceController(args[1]);
            if (start) service.Start(); else service.Stop();
            service.WaitForStatus(start ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(60));
            Console.WriteLine("The {0} service was {1} successfully.", args[1], start ? "started" : "stopped");
            return 0;
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e.Message);
            return 2;
        }
    }
}
