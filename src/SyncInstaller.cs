/*
 * Prepares machine-wide data folders while the program is being set up. GenerateBaseDataPath
 * creates a shared folder under CommonApplicationData and gives the Everyone group full control
 * over it. Install then creates a synchronizer subfolder and copies a configuration file into it
 * from the directory passed as the "targ" parameter. The copy is skipped when a copy already
 * exists, so existing settings survive a reinstall. Failures in the permission and copy steps are
 * swallowed, so setup goes on.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Configuration.Install;

namespace Driver1CSyncInstaller
{
    /// <summary>
    /// RunInstaller(true) lets installer tools and setup custom actions find and run this class.
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class SyncInstaller : System.Configuration.Install.Installer
    {
        private System.ComponentModel.IContainer components = null;

        public SyncInstaller() : base()
        {
            InitializeComponent();
        }

        private void GenerateBaseDataPath()
        {
            string appDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Alnotor");
            if (!Directory.Exists(appDataFolder)) Directory.CreateDirectory(appDataFolder);
            try
            {
                DirectorySecurity dinfo = Directory.GetAccessControl(appDataFolder);
                SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                // The inherit flags pass full control on to files and subfolders created later,
                // not just the folder itself.
                dinfo.AddAccessRule(new FileSystemAccessRule(sid, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
                Directory.SetAccessControl(appDataFolder, dinfo);
            }
            catch
            { }
        }

        private static string GetDriverSyncAppDataFolder()
        {
            // CreateDirectory also creates any missing parent folders.
            string ret = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Alnotor\\Driver1CSync");
            if (!Directory.Exists(ret)) Directory.CreateDirectory(ret);
            return ret;
        }

        public override void Install(System.Collections.IDictionary stateSaver)
        {
            base.Install(stateSaver);
            GenerateBaseDataPath();
            // This runs after GenerateBaseDataPath so the new subfolder inherits the Everyone
            // rule.
            var destAppDataPath = GetDriverSyncAppDataFolder();
            try
            {
                // With no "targ" value, Install stops here: the folders exist but no configuration
                // is copied.
                if (!this.Context.Parameters.ContainsKey("targ")) return;
                var targetPath = this.Context.Parameters["targ"];
                if (targetPath == null || targetPath == "") return;
                try
                {
                    // Without this check, File.Copy would throw, because it does not overwrite an
                    // existing file.
                    if (!File.Exists(Path.Combine(destAppDataPath, "Alnotor.Driver1C.Synchronizer.exe.config")))
                    {
                        File.Copy(Path.Combine(targetPath, "Alnotor.Driver1C.Synchronizer.exe.config"), Path.Combine(destAppDataPath, "Alnotor.Driver1C.Synchronizer.exe.config"));
                    }
                }
                catch
                { }
            }
            catch
            { }
        }

        /// <summary> 
        ///  Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		
	#region Component Designer generated code
	
	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
	}
	
	#endregion
	}
}
