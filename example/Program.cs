using System;
using System.Collections;
using System.Configuration.Install;
using Driver1CSyncInstaller;

// Does the setup host's part: runs the custom action with /targ=<install folder>.
class Program
{
    static void Main(string[] args)
    {
        var installer = new SyncInstaller();
        installer.Context = new InstallContext();
        installer.Context.Parameters["targ"] = args[0];
        installer.Install(new Hashtable());
        Console.WriteLine("Installed from " + args[0]);
    }
}
