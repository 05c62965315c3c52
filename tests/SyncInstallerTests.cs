/*
 * Checks that installing with a "targ" folder copies the synchronizer config into the shared
 * application-data folder, leaves an existing config in place, and with an empty target only
 * creates the folders. Each test gets a fresh temp folder holding a config, and Dispose puts the
 * machine folder back as the fields found it.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using Driver1CSyncInstaller;
using Xunit;

public class SyncInstallerTests : IDisposable
{
    const string ConfigName = "Alnotor.Driver1C.Synchronizer.exe.config";
    static readonly string Base = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Alnotor");
    static readonly string Dir = Path.Combine(Base, "Driver1CSync");
    static readonly string Dest = Path.Combine(Dir, ConfigName);
    /// <summary>
    /// Field initializers run before the constructor, so these capture the state from before any
    /// test changed it.
    /// </summary>
    readonly bool baseExisted = Directory.Exists(Base), dirExisted = Directory.Exists(Dir);
    readonly byte[] saved = File.Exists(Dest) ? File.ReadAllBytes(Dest) : null;
    readonly string targ = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public SyncInstallerTests()
    {
        Directory.CreateDirectory(targ);
        File.WriteAllText(Path.Combine(targ, ConfigName), "from targ");
        // Each test starts with no config at Dest.
        if (saved != null) File.Delete(Dest);
    }

    // As the example does the setup host's part.
    static void Install(string target)
    {
        var installer = new SyncInstaller();
        installer.Context = new InstallContext();
        installer.Context.Parameters["targ"] = target;
        installer.Install(new Hashtable());
    }

    [Fact]
    public void CopiesConfigFromTarg()
    {
        Install(targ);
        Assert.Equal("from targ", File.ReadAllText(Dest));
    }

    [Fact]
    public void KeepsExistingConfig()
    {
        // The preset file shows the installer does not overwrite.
        Directory.CreateDirectory(Dir);
        File.WriteAllText(Dest, "kept");
        Install(targ);
        Assert.Equal("kept", File.ReadAllText(Dest));
    }

    [Fact]
    public void EmptyTargOnlyMakesFolders()
    {
        Install("");
        Assert.True(Directory.Exists(Dir));
        Assert.False(File.Exists(Dest));
    }

    public void Dispose()
    {
        Directory.Delete(targ, true);
        if (saved != null) File.WriteAllBytes(Dest, saved); else File.Delete(Dest);
        // Dir is removed before Base, because non-recursive delete needs an empty folder.
        if (!dirExisted) Directory.Delete(Dir);
        if (!baseExisted) Directory.Delete(Base);
    }
}
