/*
 * Clones one project configuration from a source tree with an "examples" folder into a new folder
 * under a destination path. Picking a source path sets the static ProtocolName from which
 * subfolders exist, and a BackgroundWorker scans the tree into AppConfDict, which fills the app
 * and configuration combos. Start copies control values into the async fields and runs
 * StartTransferProject on another worker. That method copies the project and the chosen source
 * folders, rewrites file references through the parsed project tree, patches the copied .ewp and
 * .ewd text and renames the files to the new app name. Worker threads log through
 * Dispatcher.Invoke, and most methods catch exceptions and log them with Utils.AppendLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Threading;
using System.ComponentModel;
using System.Windows.Navigation;
using Microsoft.Win32;

 
 
namespace ProjectExporter
{   
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Substrings, matched without regard to case, that mark configuration names for the two KW
        /// kinds. RefreshAppsAndConf strips the protocol and app prefixes from a configuration
        /// name, and on the first entry found in the rest it lists that configuration as a separate
        /// app variant. That variant's SpecialName is the text up to the end of the match. List
        /// order matters because the search stops at the first hit, so the longer "coordinator1
        /// fsci_host" is tried before "coordinator".
        /// </summary>
        public static List<String> SpecialAppNames = new List<string>() { "coordinator1 fsci_host", "client", "server", "coordinator", "enddevice" };
        /// <summary>
        /// Collects each SpecialName prefix that RefreshAppsAndConf derives, lowercased and without
        /// duplicates. Being static, it keeps entries from earlier scans, and RefreshAppsAndConf
        /// only ever adds to it.
        /// </summary>
        public static List<String> SpecialAppNamesAutodetected = new List<string>();

        /// <summary>
        /// Each of these four values names a kind of source tree. It is stored in ProtocolName and
        /// also used as the name of the environment variable that SelectSourcePathChangedEvent sets
        /// to the source folder. Every comparison with ProtocolName lowercases both sides, so only
        /// the spelling matters, not the case.
        /// </summary>
        public static String KINETIS_THREAD_1_0_0 = "THREAD_DIR_1_0_0";
        public static String KW01_KSDK13_FWK513_PATH = "KSDK13_FWK513_PATH";
        public static String KW40Z_KSDK13_FWK513_PATH = "KSDK13_FWK524_PATH";
        public static String BEESTACK_DIR_5_0_0 = "BEESTACK_DIR_5_0_0";

        /// <summary>
        /// The kind of source tree currently loaded. SelectSourcePathChangedEvent sets it from the
        /// folders it finds, and scanning, listing, the folder lists and copying all branch on it.
        /// It keeps KINETIS_THREAD_1_0_0 until a source path is chosen. It is static, so every
        /// instance of the window shares it, and worker threads read it too.
        /// </summary>
        public static String ProtocolName = KINETIS_THREAD_1_0_0;
        public static String Regkey = "HKEY_CURRENT_USER\\Galmevan\\Project_Cloner_1_0_1";
        /// <summary>
        /// Turned on from the "SaveLogFile" user setting in OnContentRendered; this class only ever
        /// sets it to true.
        /// </summary>
        public static Boolean SaveLogFile = false;
        /// <summary>
        /// Scan result, nested as protocol folder name, then app name, then configuration key,
        /// mapping to the full path of one .ewp file. Example:
        /// examples\thread\router\frdmkw24\build\iar\r.ewp gives protocol "thread", app "router"
        /// and, as first choice for non-BEESTACK kinds, key "thread_router_frdmkw24".
        /// SelectSourcePathChangedScan clears and refills it on a worker thread while holding a
        /// lock on the dictionary itself. SelectConf, RefreshAppsAndConf, the selection handlers
        /// and StartTransferProject read it.
        /// </summary>
        public Dictionary<string, Dictionary<string, Dictionary<string, string>>> AppConfDict = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
        public List<string> FileFolderPathList = new List<string>();
        /// <summary>
        /// Set on the first OnContentRendered call so that the start-up loading there runs once per
        /// window.
        /// </summary>
        public Boolean FirstWindowShow;
        
        /// <summary>
        /// Mirrors the items added to the app combo; ComboBoxSelectApp_SelectionChanged falls back
        /// to its first entry when the combo has no selection.
        /// </summary>
        public List<ComboItem> ComboItemApps = new List<ComboItem>();
        public List<ComboItem> ComboItemConf = new List<ComboItem>();
        /// <summary>
        /// Read from the "ShowDebugLog" user setting. When it is false, the scan start and finish
        /// messages and the per-folder copy messages are left out of the log box.
        /// </summary>
        public Boolean ShowDebugLog;

        /// <summary>
        /// The async fields are copies of control values taken on the UI thread just before a
        /// BackgroundWorker starts, because code on the worker thread must not read WPF controls,
        /// which belong to the thread that created them. They keep the values of the last snapshot
        /// until the next one is taken.
        /// </summary>
        private String asyncComboBoxSelectAppSelectedItem;
        private Boolean asyncCheckBoxOverrideFiles;
        private String asyncTextBoxSelectDestPathText;
        private String asyncComboBoxSelectConfSelectedItem;
        private String asyncAppNameTextBoxText;
        private String asyncTextBoxSelectSourcePathText;
        /// <summary>
        /// Also set by RefreshAppsAndConf and by the app selection handler on the UI thread.
        /// SelectConf filters configurations against it and copies its SpecialName to every
        /// configuration item it lists.
        /// </summary>
        private ComboItem asyncComboAppSelectedItem;
        private ComboItem asyncComboConfSelectedItem;

        /// <summary>
        /// Signature of UpdateLog, so UpdateLogAsync can hand it to Dispatcher.Invoke with its
        /// arguments packed in an object array.
        /// </summary>
        public delegate void UpdateLogCallback(System.Windows.Controls.RichTextBox richTextBox, List<LinkItem> links);
       
        /// <summary>
        /// Starts with the inputs disabled and the progress bar spinning; only the source path
        /// button stays usable. Loading the last source path happens later, in OnContentRendered,
        /// once the window has been drawn.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            SetEnableUI(false);
      
            ButtonStart.IsEnabled = false;
            ButtonSelectSourcePath.IsEnabled = true;
            Utils.AppendLog("Init App..");
            
    
        }


        /// <summary>
        /// Switches every input control together and shows the indeterminate progress bar exactly
        /// while the inputs are disabled. The source path button and text box are not touched, so
        /// the user can still pick another tree while the rest is locked.
        /// </summary>
        public void SetEnableUI(Boolean state)
        {
            if(state == false)
                ProgressBarProjectLoading.Visibility = System.Windows.Visibility.Visible; 
            else
                ProgressBarProjectLoading.Visibility = System.Windows.Visibility.Hidden; 

            ProgressBarProjectLoading.IsIndeterminate = !state;
            ComboBoxSelectApp.IsEnabled = state;
            ComboBoxSelectConf.IsEnabled = state;
            TextBoxSelectDestPath.IsEnabled = state;
            ButtonSelectDestPath.IsEnabled = state;
            RadioButtonCopyAppOnly.IsEnabled = state;
            RadioButtonCopyFullProj.IsEnabled = state;
            CheckBoxOverrideFiles.IsEnabled = state;
            TextBoxAppName.IsEnabled = state;
            ButtonStart.IsEnabled = state;
            // Runs after ButtonStart takes state so it can override it. With a destination path
            // containing ":\" and at least one configuration listed, Start is enabled only when
            // the app name is not empty; in any other case ButtonStart keeps state. It also
            // refreshes the two open-folder buttons.
            TextBoxSelectDestPath_TextChanged(null, null);
            ButtonClear.IsEnabled = state;
            ButtonSaveSourcePathAsDefault.IsEnabled =  state;
           

        }

        /// <summary>
        /// Enables both open buttons only when the folder &lt;destination&gt;\&lt;app name&gt;
        /// exists. The empty-name test matters because Path.Combine(path, "") returns path itself,
        /// so an existing destination root would otherwise count. Directory.Exists returns false
        /// rather than throwing for a malformed path.
        /// </summary>
        public void CheckDestFolderExist()
        {

            try
            {
                String path = TextBoxSelectDestPath.Text;
                String appName = TextBoxAppName.Text;
                path = System.IO.Path.Combine(path, appName);
                if (System.IO.Directory.Exists(path) && appName != "")
                {
                    ButtonOpenDestPath.IsEnabled = true;
                    ButtonOpenIARDestPath.IsEnabled = true;
                }
                else
                {
                    ButtonOpenDestPath.IsEnabled = false;
                    ButtonOpenIARDestPath.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }
   
        }

        /// <summary>
        /// Starts a background scan of the source path in the box. The text box values are copied
        /// into the async fields first, because bgWorker_DoWorkSourcePathChanged runs on a worker
        /// thread. Both combos stay disabled until the completion handler re-enables them and
        /// refreshes their lists. Each call creates its own worker, so quick successive changes
        /// start several scans; the lock in the DoWork handler makes them run one at a time.
        /// </summary>
        public void SelectSourcePathChanged()
        {
            
            try
            {
                Utils.AppendLog("Select Source Path Changed..");
                BackgroundWorker bgWorker = new BackgroundWorker();
                bgWorker.DoWork += new DoWorkEventHandler(bgWorker_DoWorkSourcePathChanged);
                bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_DoWorkSourcePathChanged_RunWorkerCompleted);

                asyncCheckBoxOverrideFiles = true;         
                asyncTextBoxSelectDestPathText = TextBoxSelectDestPath.Text;    
                asyncAppNameTextBoxText = TextBoxAppName.Text;                   
                asyncTextBoxSelectSourcePathText = TextBoxSelectSourcePath.Text;                

           
                if (ShowDebugLog)
                {
                    Utils.AppendLog("Start Scan Files..");
                    UpdateLogAsync("Start Scan Files..");
                }

                // This method runs on the UI thread, so Dispatcher.Invoke runs the delegate at
                // once, and the combos are disabled before this worker starts.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate () {

                    ComboBoxSelectApp.IsEnabled = false;
                    ComboBoxSelectConf.IsEnabled = false;
                    
                    this.InvalidateVisual();

                }));

                // RunWorkerAsync returns at once; the scan result reaches the window only through
                // bgWorker_DoWorkSourcePathChanged_RunWorkerCompleted.
                bgWorker.RunWorkerAsync();
                

            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }

        }


        /// <summary>
        /// Rebuilds AppConfDict from &lt;source&gt;\examples. Each subfolder is a protocol, each of
        /// its subfolders except "common" is an app, and each .ewp file found under an app becomes
        /// one configuration. It runs on the worker thread and reads only the snapshot
        /// asyncTextBoxSelectSourcePathText, never the text box. An exception stops the scan with
        /// the dictionary partly filled, and the catch only logs it.
        /// </summary>
        public void SelectSourcePathChangedScan()
        {

            try
            {
                Utils.AppendLog("Select Source Path Changed Scan..");

                // Only the field reference is tested here; no property of the control is read on
                // this thread.
                if (TextBoxSelectSourcePath != null)
                {

                    // Cleared first because the Add calls below throw on keys that already exist,
                    // so rescanning the same tree would otherwise stop at the first folder.
                    AppConfDict.Clear();
      


                    // Collapses a doubled backslash, so a source path typed with a trailing
                    // backslash, such as C:\sw\, still yields C:\sw\examples.
                    string srcPath = asyncTextBoxSelectSourcePathText + "\\examples";
                    srcPath = srcPath.Replace("\\\\", "\\");

                    Utils.AppendLog("Select Source Path Changed Scan.. " + srcPath);
                
                    if (srcPath != null && Directory.Exists(srcPath))
                    {
                       
                        string[] dirs = Directory.GetDirectories(srcPath);
                        foreach (string dir in dirs)
                        {
                            // The folder name is taken with GetFileNameWithoutExtension, so any
                            // text after a last dot is dropped as if it were an extension:
                            // "demo.v2" becomes "demo".
                            string protocolName = Path.GetFileNameWithoutExtension(dir);

                            AppConfDict.Add(protocolName, new Dictionary<string, Dictionary<string, string>>());
                           
                      
                            string[] dirs2 = Directory.GetDirectories(dir);
                            foreach (string dir2 in dirs2)
                            {
                                // Folders whose path ends in "\common", in any letter case, are
                                // not taken as apps.
                                if(dir2.ToLower().EndsWith("\\common".ToLower()))
                                {
                                    continue;
                                }
                            
                                string appName = Path.GetFileNameWithoutExtension(dir2);
                                // For the two KW kinds every app name gets an "app_" prefix.
                                // SelectConf strips it from the configuration items it lists, and
                                // StartTransferProject adds it back before looking the app up, so
                                // these three places must change together.
                                if (ProtocolName.ToLower() == KW01_KSDK13_FWK513_PATH.ToLower() || ProtocolName.ToLower() == KW40Z_KSDK13_FWK513_PATH.ToLower())
                                {
                                    appName = "app_" + appName;
                                }

                                String appConfName = appName;

                                // Add throws if two app folders in one protocol yield the same
                                // name, as "demo.a" and "demo.b" both give "demo"; the catch then
                                // ends the whole scan.
                                AppConfDict[protocolName].Add(appConfName, new Dictionary<string, string>());

                                // Each .ewp path returned for the app folder becomes one
                                // configuration; count numbers them so that colliding keys can be
                                // made unique.
                                List<string> ewpFiles = Utils.DirSearch(dir2, "*.ewp");
                                Int32 count = 0;
                                foreach (string ewpFile in ewpFiles)
                                {
                                    if (File.Exists(ewpFile))
                                    {
                                        Utils.AppendLog("Scan .ewp File.. " + ewpFile);

                                        String fileName = Path.GetFileNameWithoutExtension(ewpFile);
                                        String appFolder = Directory.GetParent(ewpFile).FullName;
                                   
                                        // appFolder turns the .ewp's folder into a key: the
                                        // examples prefix and a final \build\iar are removed, and
                                        // the remaining backslashes become underscores. Example:
                                        // C:\sw\examples\thread\router\frdmkw24\build\iar gives
                                        // "thread_router_frdmkw24".
                                        appFolder = Utils.Replace(appFolder, srcPath + "\\", "");
                                        appFolder = Utils.Replace(appFolder, "\\build\\iar\\", "");
                                        appFolder = Utils.Replace(appFolder, "\\build\\iar", "");
                                        appFolder = Utils.Replace(appFolder, "\\", "_");

                                        // fileNameFull is the fallback key built from the .ewp
                                        // name. The protocol, app and appFolder texts are removed
                                        // from it, then each underscore-separated word of
                                        // appFolder is removed wherever it appears, even inside a
                                        // longer word, and appFolder is put back in front.
                                        // Example: "router_frdmkw24_kw.ewp" in the folder above
                                        // loses "router" and "frdmkw24", leaving "___kw", which
                                        // becomes "thread_router_frdmkw24____kw" and finally
                                        // "thread_router_frdmkw24_kw".
                                        String fileNameFull = fileName;
                                        fileNameFull = Utils.Replace(fileNameFull, protocolName, "");
                                        fileNameFull = Utils.Replace(fileNameFull, appConfName, "");
                                        fileNameFull = Utils.Replace(fileNameFull, appFolder, "");

                                        fileNameFull = "_" + fileNameFull;

                                        foreach (string specialName in appFolder.Split(new char[] { '_' }))
                                        {
                                            fileNameFull = Utils.Replace(fileNameFull, specialName, "");
                                        }
                                        
                                        fileNameFull = appFolder + "_" + fileNameFull;

                                        fileNameFull = Utils.Replace(fileNameFull, "\\", "_");

                                        // One Replace pass turns "___" into "__", so the loop
                                        // repeats until no double underscore is left; in the
                                        // example, "____" ends as a single "_".
                                        while (fileNameFull.Contains("__"))
                                        {
                                            fileNameFull = fileNameFull.Replace("__", "_");
                                        }

                                        // For BEESTACK the key is fileNameFull, and a second .ewp
                                        // with the same key gets "_" plus count. Other kinds first
                                        // try appFolder, then fileNameFull, then the numbered
                                        // form. If even the numbered key already exists, Add
                                        // throws and the catch ends the scan.
                                        if(ProtocolName.ToLower() == BEESTACK_DIR_5_0_0.ToLower())
                                        {
                                            if (!AppConfDict[protocolName][appConfName].ContainsKey(fileNameFull))
                                            {
                                                AppConfDict[protocolName][appConfName].Add(fileNameFull, ewpFile);
                                            }
                                            else
                                            {
                                                AppConfDict[protocolName][appConfName].Add(fileNameFull + "_" + count.ToString(), ewpFile);
                                            }
                                        }
                                        else
                                        {
                                          
                                            if (!AppConfDict[protocolName][appConfName].ContainsKey(appFolder))
                                            {
                                                AppConfDict[protocolName][appConfName].Add(appFolder, ewpFile);
                                            }else 
                                            if (!AppConfDict[protocolName][appConfName].ContainsKey(fileNameFull))
                                            {
                                                AppConfDict[protocolName][appConfName].Add(fileNameFull, ewpFile);
                                            }
                                            else
                                            {
                                                AppConfDict[protocolName][appConfName].Add(fileNameFull + "_" + count.ToString(), ewpFile);
                                            }
                                        }
                                           
                                        
                                        // count rises only for files that exist, so it numbers the
                                        // .ewp files seen so far in this app, starting at 0.
                                        count++;
                                    }

                                }

                            }
                        } 
                    }
                }
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }

        }


        /// <summary>
        /// Refills the configuration combo for the app in asyncComboAppSelectedItem, listing each
        /// ComboItem text once and selecting the first. Which configurations match depends on
        /// ProtocolName, as in the branches below. With no selected app, reading item.Protocol
        /// throws once a configuration is reached, and the catch leaves the combo cleared.
        /// </summary>
        public void SelectConf()
        {
            try
            {
                Utils.AppendLog("Select Conf..");

                ComboItem item = asyncComboAppSelectedItem;
                ComboBoxSelectConf.Items.Clear();
                List<String> comboList = new List<string>();
                foreach (string protocolName in AppConfDict.Keys)
                {
                    foreach (string appConfName in AppConfDict[protocolName].Keys)
                    {
                        foreach (string confName in AppConfDict[protocolName][appConfName].Keys)
                        {
                            // BEESTACK: lists every configuration of each app in the selected
                            // item's protocol folder whose name appears within the selected item's
                            // App, without regard to case.
                            if (ProtocolName.ToLower() == BEESTACK_DIR_5_0_0.ToLower() &&
                                item.Protocol.ToLower() == protocolName.ToLower() &&
                                item.App.ToLower().Contains(appConfName.ToLower()))
                            {
                                ComboItem item2 = new ComboItem("conf", protocolName, appConfName, confName);
                                item2.SpecialName = item.SpecialName;

                                if (!comboList.Contains(item2.ToString()))
                                {
                                    comboList.Add(item2.ToString());
                                    ComboBoxSelectConf.Items.Add(item2);
                                }
                            }
                            // KINETIS_THREAD_1_0_0: every configuration of every app in the
                            // selected item's protocol folder is listed, not only those of the
                            // selected app.
                            if (ProtocolName.ToLower() == KINETIS_THREAD_1_0_0.ToLower())
                            {
                                if (item.Protocol.ToLower() == protocolName.ToLower())
                                {
                                    ComboItem item2 = new ComboItem("conf", protocolName, appConfName, confName);
                                    item2.SpecialName = item.SpecialName;


                                    if (!comboList.Contains(item2.ToString()))
                                    {
                                        comboList.Add(item2.ToString());
                                        ComboBoxSelectConf.Items.Add(item2);
                                    }
                                }
                            }
                            else if (ProtocolName.ToLower() == KW01_KSDK13_FWK513_PATH.ToLower() || ProtocolName.ToLower() == KW40Z_KSDK13_FWK513_PATH.ToLower())
                            {
                                // KW kinds: the app name must appear in the selected item's App.
                                // The configuration key must contain both the protocol name and
                                // the app name without its "app_" prefix, all without regard to
                                // case.
                                if (item.Protocol.ToLower() == protocolName.ToLower() &&
                                   item.App.ToLower().Contains(appConfName.ToLower()) &&
                                   confName.ToLower().Contains(protocolName.ToLower()) &&
                                   confName.ToLower().Contains(appConfName.ToLower().Replace("app_", "")))
                                    
                                {
                                    String specialName = "";
                                    if (asyncComboAppSelectedItem != null)
                                    {

                                        specialName = asyncComboAppSelectedItem.SpecialName;
                                    }
                                    // A configuration must also contain the selected app's
                                    // SpecialName. An empty SpecialName matches every
                                    // configuration, since every string contains the empty string.
                                    // Example: SpecialName "lp_coordinator" keeps
                                    // "x_lp_coordinator_frdm" and drops "x_router_frdm".
                                    if (confName.ToLower().Contains(specialName.ToLower()))
                                    {
                                        // The App stored in the configuration item has "app_"
                                        // removed; StartTransferProject restores it before the
                                        // AppConfDict lookup.
                                        ComboItem item2 = new ComboItem("conf", protocolName, appConfName.Replace("app_", ""), confName);
                                        item2.SpecialName = item.SpecialName;

                                        if (!comboList.Contains(item2.ToString()))
                                        {
                                            comboList.Add(item2.ToString());
                                            ComboBoxSelectConf.Items.Add(item2);
                                        }
                                    }
                                }
                            }


                        }
                    }
                }

                // The first matching configuration becomes the selection, unless
                // RefreshAppsAndConf later picks its preferred one.
                if (ComboBoxSelectConf.Items.Count != 0)
                    ComboBoxSelectConf.SelectedIndex = 0;

            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }

        }


        /// <summary>
        /// Runs RefreshAppsAndConf on the window's thread through Dispatcher.Invoke, whatever
        /// thread calls it; when called on that thread, Invoke runs it at once.
        /// </summary>
        public  void RefreshAppsAndConfAsync()
        {
            try
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate () {
                    RefreshAppsAndConf();
                }));
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }


        }
        


        /// <summary>
        /// Rebuilds the app combo from AppConfDict, then enables the inputs, refills the
        /// configurations through SelectConf and preselects preferred entries. For the two KW
        /// kinds, an app whose configurations contain any SpecialAppNames entry is listed for each
        /// of its configurations, each with a SpecialName prefix, skipping repeats of the same item
        /// text. Every other app is listed once. The work runs inside Dispatcher.DisableProcessing,
        /// which stops the dispatcher from processing queued operations until the block ends.
        /// </summary>
        public void RefreshAppsAndConf()
        {
            try
            {
                Utils.AppendLog("Refresh Apps And Conf..");

                using (this.Dispatcher.DisableProcessing())
                {
                    // j is the index to preselect and i counts the items added; j stays 0 unless
                    // an app matching "thread_router_eligible_device" turns up.
                    int j = 0;
                    int i = 0;

                    List<String> comboList = new List<string>();

                    ComboBoxSelectApp.Items.Clear();
                    ComboBoxSelectConf.Items.Clear();
                    ComboItemApps.Clear();
                    ComboItemConf.Clear();

                    foreach (String protocolName in AppConfDict.Keys)
                    {
                        foreach (String appConfName in AppConfDict[protocolName].Keys)
                        {
                            Boolean specialAppName = false;
                            // Only the KW kinds look for special app names; for the other kinds
                            // specialAppName stays false and each app gets one item.
                            if (ProtocolName.ToLower() == KW01_KSDK13_FWK513_PATH.ToLower() || ProtocolName.ToLower() == KW40Z_KSDK13_FWK513_PATH.ToLower())
                            {
                                foreach (String confName in AppConfDict[protocolName][appConfName].Keys)
                                {
                                     
                                    foreach (String s in MainWindow.SpecialAppNames)
                                    {
                                        // The protocol and app prefixes are removed first, so only
                                        // the rest of the key is tested. Example: protocol "wsn",
                                        // app "app_demo" and key
                                        // "wsn_app_demo_lp_coordinator_frdm" leave
                                        // "lp_coordinator_frdm", which contains "coordinator".
                                        String subStr = confName.ToLower().Replace(protocolName.ToLower() + "_", "").Replace(appConfName.ToLower() + "_", "");
                                        if (subStr.ToLower().Contains(s.ToLower()))
                                        {
                                            specialAppName = true;
                                            break;
                                        }
                                    }
                                    // One matching configuration is enough for the app to be
                                    // listed per configuration below.
                                    if(specialAppName)
                                    {
                                        break;
                                    }
                                }

                            }
                            if (specialAppName == false)
                            {
                                ComboItem item2 = new ComboItem("app", protocolName, appConfName, "");
                                if (!comboList.Contains(item2.ToString()))
                                {
                                    comboList.Add(item2.ToString());
                                    ComboBoxSelectApp.Items.Add(item2);
                                    ComboItemApps.Add(item2);

                                    // The preferred app becomes both the preselected index and
                                    // asyncComboAppSelectedItem. If no app matches, the first app
                                    // added holds both.
                                    if (item2.ToString().ToLower() == "thread_router_eligible_device")
                                    {
                                        j = i;
                                        asyncComboAppSelectedItem = item2;
                                    }

                                    if (i == 0)
                                    {
                                        asyncComboAppSelectedItem = item2;
                                    }
                                    i++;
                                }
                            }
                            else
                            {
                                foreach (String confName in AppConfDict[protocolName][appConfName].Keys)
                                {
                                    String specialName = "";

                                    // SpecialName is the part of the stripped key up to the end of
                                    // the first SpecialAppNames entry it contains, taken in list
                                    // order. Example: "lp_coordinator_frdm" matches "coordinator"
                                    // at 3, so index is 3 + 11 = 14 and SpecialName is
                                    // "lp_coordinator". With no entry found, index stays at the
                                    // first underscore, so "lp_router_frdm" gives "lp". With no
                                    // underscore either, index is -1 and SpecialName stays empty.
                                    String subStr = confName.ToLower().Replace(protocolName.ToLower() + "_", "").Replace(appConfName.ToLower() + "_", "");

                                    int index = subStr.IndexOf('_');
                                    foreach (String s in MainWindow.SpecialAppNames)
                                    {
                                        if (subStr.ToLower().Contains(s.ToLower()))
                                        {
                                            index = subStr.ToLower().IndexOf(s.ToLower());
                                            if (index >= 0)
                                            {
                                                index += s.ToLower().Length;
                                            }
                                            if (index >= 0)
                                                break;
                                        }
                                    }

                                    if (index >= 0)
                                    {
                                        specialName = subStr.Substring(0, index);

                                        if (!MainWindow.SpecialAppNamesAutodetected.Contains(specialName.ToLower()))
                                        {
                                            MainWindow.SpecialAppNamesAutodetected.Add(specialName.ToLower());
                                        }

                                        subStr = index < subStr.Length ? subStr.Substring(index + 1) : "";
                                    }
                                    // Every configuration of a special app becomes an app item
                                    // with its own SpecialName; items with the same text are added
                                    // once.
                                    ComboItem item2 = new ComboItem("app", protocolName, appConfName, "");
                                    item2.SpecialName = specialName;

                                    if (!comboList.Contains(item2.ToString()))
                                    {
                                        comboList.Add(item2.ToString());
                                        ComboBoxSelectApp.Items.Add(item2);
                                        ComboItemApps.Add(item2);

                                        // In this branch only j moves to the preferred app, while
                                        // asyncComboAppSelectedItem keeps the first item added.
                                        if (appConfName.ToLower() == "thread_router_eligible_device")
                                        {
                                            j = i;
                                        }

                                        if (i == 0)
                                        {
                                            asyncComboAppSelectedItem = item2;
                                        }
                                        i++;
                                    }
                                }
                            }

                        }
                    }

                    if (ComboBoxSelectApp.Items.Count != 0)
                        ComboBoxSelectApp.SelectedIndex = j;


                    // AppConfDict counts protocol folders, so a single protocol folder, even one
                    // without apps, enables the inputs. With nothing found the inputs stay off,
                    // and because SetEnableUI(false) shows the progress bar, the bar is hidden
                    // again right after.
                    if (AppConfDict.Count != 0)
                        SetEnableUI(true);
                    else
                    {
                        SetEnableUI(false);
                        ProgressBarProjectLoading.Visibility = System.Windows.Visibility.Hidden; 
                    }


                    // SelectConf reads asyncComboAppSelectedItem, which the loop above pointed at
                    // the preferred or first app.
                    SelectConf();

                    // Prefers the configuration whose text is "frdmkw24_freertos_iar"; if none
                    // matches, SelectConf's choice of index 0 stays.
                    for (Int32 k = 0; k < ComboBoxSelectConf.Items.Count; k++)
                    {
                        if (ComboBoxSelectConf.Items[k].ToString().ToLower() == "frdmkw24_freertos_iar".ToLower())
                        {
                            ComboBoxSelectConf.SelectedIndex = k;
                            break;
                        }
                        j++;
                    }
                    
                }    

            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }

        }


        /// <summary>
        /// Top-level folders that Generic_CopyFullEwpProject copies whole, keyed by source
        /// subfolder, with the destination subfolder as value; every pair here uses the same name
        /// on both sides. An unknown ProtocolName gives an empty list, and the full copy then
        /// copies no folders.
        /// </summary>
        public Dictionary<string, string> GetFullFolderList()
        {
            Dictionary<String, String> list = new Dictionary<string, string>();

            if (ProtocolName.ToLower() == KINETIS_THREAD_1_0_0.ToLower())
            {
                list.Add("app", "app");
                list.Add("boards", "boards");
                  list.Add("drv", "drv");
                list.Add("framework", "framework");
                list.Add("ieee_802_15_4", "ieee_802_15_4");
                list.Add("nwk_ip", "nwk_ip");
                list.Add("platform", "platform");

            }
            else if (ProtocolName.ToLower() == KW01_KSDK13_FWK513_PATH.ToLower())
            {
                list.Add("bluetooth", "bluetooth");
                list.Add("boards", "boards");
                list.Add("framework", "framework");
                list.Add("ieee_802_15_4", "ieee_802_15_4");
                list.Add("platform", "platform");

            }
            else if (ProtocolName.ToLower() == KW40Z_KSDK13_FWK513_PATH.ToLower())
            {
                list.Add("bluetooth", "bluetooth");
                list.Add("boards", "boards");
                list.Add("framework", "framework");
                list.Add("ieee_802_15_4", "ieee_802_15_4");
                list.Add("platform", "platform");
            }
            else if (ProtocolName.ToLower() == BEESTACK_DIR_5_0_0.ToLower())
            {
                list.Add("app", "app");
                list.Add("boards", "boards");

                list.Add("drv", "drv");
                
                
                list.Add("framework", "framework");
                list.Add("ieee_802_15_4", "ieee_802_15_4");
                list.Add("platform", "platform");
                list.Add("zbpro", "zbpro");

            }

            return list;
        }

        /// <summary>
        /// Lowercase pairs of a device folder name and a board folder name. Generic_CopyFolderSmart
        /// replaces the key with the value in a lowercased file path before testing it against the
        /// app text, so a path under "mkw40z" can also match text naming "frdmkw40z". Every known
        /// kind gets the same three pairs; an unknown ProtocolName gets none.
        /// </summary>
        public Dictionary<string, string> GetMirrorList()
        {
            Dictionary<String, String> list = new Dictionary<string, string>();
            if (ProtocolName.ToLower() == BEESTACK_DIR_5_0_0.ToLower())
            {
                list.Add("MKW01".ToLower(), "FRDMKW01".ToLower());
                list.Add("MKW40Z".ToLower(), "FRDMKW40Z".ToLower());
                list.Add("MK22F512".ToLower(), "FRDMK22F512".ToLower());
            }
            else
            if (ProtocolName.ToLower() == KINETIS_THREAD_1_0_0.ToLower())
            {
                list.Add("MKW01".ToLower(), "FRDMKW01".ToLower());
                list.Add("MKW40Z".ToLower(), "FRDMKW40Z".ToLower());
                list.Add("MK22F512".ToLower(), "FRDMK22F512".ToLower());

            } else
            if (ProtocolName.ToLower() == KW01_KSDK13_FWK513_PATH.ToLower())
            {

                list.Add("MKW01".ToLower(), "FRDMKW01".ToLower());
                list.Add("MK22F512".ToLower(), "FRDMK22F512".ToLower());

                list.Add("MKW40Z".ToLower(), "FRDMKW40Z".ToLower());

            } else
            if (ProtocolName.ToLower() == KW40Z_KSDK13_FWK513_PATH.ToLower())
            {

                list.Add("MKW01".ToLower(), "FRDMKW01".ToLower());
                list.Add("MK22F512".ToLower(), "FRDMK22F512".ToLower());

                list.Add("MKW40Z".ToLower(), "FRDMKW40Z".ToLower());
            }
            return list;
        }


        /*@in: ewp file tree structure -> treeNode
         *@in: set of name replacement in tree node  where search
         *@return: general error string.  
         *@out: treeNode parameter with all modified contents 
         */
        public string Replace(TreeNodeEx treeNode, string sourceEwpPath, string destEwpPath, List<string> sourceFiles, List<string> destFiles)
        {
            // Points the project tree at copied files. For each pair, both files are made relative
            // to the folder of their own .ewp and prefixed with $PROJ_DIR$. The tree is searched
            // for the source form, which keeps backslashes, and given the destination form with
            // forward slashes. If Utils.GetRelativePath gives "..\src\a.c" for both, the tree's
            // "$PROJ_DIR$\..\src\a.c" is replaced with "$PROJ_DIR$/../src/a.c". Pairs the tree
            // doesn't contain add a warning line to the result.
            try
            {
                string error = "\n";
                string sourceEwpPathDir = Path.GetDirectoryName(sourceEwpPath);
                string destEwpPathDir = Path.GetDirectoryName(destEwpPath);
                // sourceFiles and destFiles are paired by index. When the counts differ, each
                // source file is instead paired with the first destination path that contains its
                // file name, which may pick a file of the same name from another folder. If no
                // such path is found, the index pairing stays, and a source file past the end of
                // destFiles is skipped.
                for (int i = 0; i < sourceFiles.Count; i++)
                {
                    string sourceFile = sourceFiles[i];
                    string destFile = i < destFiles.Count ? destFiles[i] : "";

                    if (sourceFiles.Count != destFiles.Count)
                    {
                        String sourceFileName = Path.GetFileName(sourceFile);
                        foreach(string destFile2 in destFiles)
                        {
                            if (destFile2.ToLower().Contains(sourceFileName.ToLower()))
                            {
                                destFile = destFile2;
                                break;
                            }
                        }
                    }

                    string sourceRelative = Utils.GetRelativePath(sourceFile, sourceEwpPathDir);
                    string destRelative = Utils.GetRelativePath(destFile, destEwpPathDir);

                    // A pair is skipped when either relative path is empty or no destination was
                    // found for it.
                    if(sourceRelative != "" && destFile != "" && destRelative != "")
                    {

                        sourceRelative = "$PROJ_DIR$\\" + sourceRelative;
                        destRelative = "$PROJ_DIR$\\" + destRelative;
                        destRelative = destRelative.Replace("\\", "/");
                        //Start replace in tree nodes

                        bool replaced = treeNode.Replace(sourceRelative, destRelative);
                        if(replaced == false)
                        { 
                            error += "  ==== WARNING: No reference of: \"" + sourceRelative + "\" to replace with \"" + destRelative + "\" in ewp file \"" + destEwpPath  + "\"" +  Environment.NewLine;
                        }
                    }
                }
                // The result starts with a newline even without warnings, so callers that
                // concatenate results get one line break per call; after an exception the method
                // returns an empty string instead.
                return error;
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }
            return "";
        }


        /// <summary>
        /// Checks whether the process runs in the built-in Administrators role. If not, it shows a
        /// message and calls the Windows Forms Application.Exit. Any exception there is ignored.
        /// </summary>
        public void RequestAdmin()
        {
            WindowsIdentity wi = System.Security.Principal.WindowsIdentity.GetCurrent();
            WindowsPrincipal wp = new System.Security.Principal.WindowsPrincipal(wi);
            bool runAsAdmin = wp.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
            if (!runAsAdmin)
            {
                try
                {

                    System.Windows.Forms.MessageBox.Show("Sorry, but this program require administrator rights! Please right-click and run this application as Administrator.");

                    System.Windows.Forms.Application.Exit();
                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// Like RequestAdmin, but relaunches the program. When the process lacks the Administrators
        /// role and was not itself started with the argument "requireAdministrator", it starts the
        /// executable again with the "runas" verb, which asks Windows for elevation, passes that
        /// argument and then calls Application.Exit. The argument keeps a relaunched copy that
        /// still lacks the role from relaunching again. If the elevation prompt is declined,
        /// Process.Start throws, the empty catch ignores it, Exit is not reached and the current
        /// instance keeps running.
        /// </summary>
        public void RequestAdminByRelaunch()
        {
             
            WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            principal.IsInRole(WindowsBuiltInRole.Administrator);
             
         	string[] commandLineArgs = Environment.GetCommandLineArgs();
			String startedWithAdmin = "";
			// Scans every command line argument for the marker, including the program path that
			// GetCommandLineArgs puts first.
			foreach (string args in commandLineArgs)
			{
				if(args == "requireAdministrator")
				{
					startedWithAdmin = "requireAdministrator";
				}
				
			}
			
			

            WindowsIdentity wi = System.Security.Principal.WindowsIdentity.GetCurrent();
            WindowsPrincipal wp = new System.Security.Principal.WindowsPrincipal(wi);
            bool runAsAdmin = wp.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
            if (!runAsAdmin && startedWithAdmin != "requireAdministrator")
            {
                try
                {
                    System.Windows.Forms.MessageBox.Show("Sorry, but this program require administrator rights! Please right-click and run this application as Administrator.");
                    ProcessStartInfo processInfo = new ProcessStartInfo(Assembly.GetExecutingAssembly().CodeBase);
                    processInfo.UseShellExecute = true;
                    processInfo.Verb = "runas";
                    processInfo.Arguments = "requireAdministrator";
                    Process process = new Process { StartInfo = processInfo };
                    process.Start();

                    System.Windows.Forms.Application.Exit();
                }
                catch (Exception ex)
                {

                }
            }
        }
        /// <summary>
        /// Runs the start-up loading once. It reads the user settings, shows or hides the
        /// open-folder button and sets the destination path. It then picks a source path, trying in
        /// turn a tree found above the executable, the saved LastSourcePath and a folder above the
        /// assembly. A source path with an "Examples" subfolder is loaded at once; otherwise the
        /// user is asked to browse for one.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            try
            {
			
          

                Utils.AppendLog("Show App..");
                
                // The base call comes before the once-only guard, so the ContentRendered event is
                // still raised on every call.
                base.OnContentRendered(e);

                if (this.FirstWindowShow == true)
                    return;

                FirstWindowShow = true;
              

                String lastSourcePath = Utils.GetUserSetting("LastSourcePath");
                String lastDestPath = Utils.GetUserSetting("LastDestPath");

                String showOpenFolderButtonString = Utils.GetUserSetting("ShowOpenFolder");

                // The open-folder button is shown only when the setting is "true" in any letter
                // case; any other value collapses it.
                if (showOpenFolderButtonString.ToLower() == "true")
                    ButtonOpenDestPath.Visibility = System.Windows.Visibility.Visible;
                else
                    ButtonOpenDestPath.Visibility = System.Windows.Visibility.Collapsed;

                String showDebugLogString = Utils.GetUserSetting("ShowDebugLog");
                if (showDebugLogString.ToLower() == "true")
                    ShowDebugLog = true;

                String saveLogString = Utils.GetUserSetting("SaveLogFile");
                if (saveLogString.ToLower() == "true")
                    SaveLogFile = true;

                // An empty saved destination falls back to the user's Documents folder.
                if (lastDestPath != "")
                    TextBoxSelectDestPath.Text = lastDestPath;
                else
                    TextBoxSelectDestPath.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal);


                try
                {
                    // Goes four GetParent steps up from the executable: with
                    // C:\sw\tools\cloner\bin\pc.exe, appDir is C:\sw\tools\cloner\bin and
                    // parentDir is C:\sw. If that folder has "examples", it replaces the saved
                    // LastSourcePath. Near a drive root GetParent returns null, reading FullName
                    // throws, and this inner catch logs the exception and keeps the saved path.
                    string path = System.Windows.Forms.Application.ExecutablePath;

                    String appDir = System.IO.Directory.GetParent(path).FullName;
                    String projCloneDir = System.IO.Directory.GetParent(appDir).FullName;
                    String connSwDir = System.IO.Directory.GetParent(projCloneDir).FullName;
                    String parentDir = System.IO.Directory.GetParent(connSwDir).FullName;

                    if (System.IO.Directory.Exists(parentDir))
                    {
                        String checkPath = System.IO.Path.Combine(parentDir, "examples");
                        if (System.IO.Directory.Exists(checkPath))
                        {
                            lastSourcePath = parentDir;
                        }
                    }

                }
                catch (Exception ex)
                {
                    String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                    Utils.AppendLog(error);
                }


                // Without a saved or detected path, three GetParent steps from the assembly file
                // are used: C:\sw\tools\cloner\bin\pc.exe gives C:\sw\tools.
                String lastPath = "";
                if (lastSourcePath == "")
                {
                    String folderPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                    lastPath = System.IO.Directory.GetParent(folderPath).FullName;
                    lastPath = System.IO.Directory.GetParent(lastPath).FullName;
                    lastPath = System.IO.Directory.GetParent(lastPath).FullName;
                }
                else
                    lastPath = lastSourcePath;

                // Windows folder names ignore case by default, so "Examples" also finds
                // "examples".
                if (System.IO.Directory.Exists(System.IO.Path.Combine(lastPath, "Examples")))
                {
                    Utils.AppendLog("Select Path: " + lastPath);
                    // SelectSourcePathChangedEvent may switch to a ConnSw subfolder and writes its
                    // choice into the box; setting lastPath afterwards leaves lastPath in the box
                    // even then.
                    SelectSourcePathChangedEvent(lastPath);
                    TextBoxSelectSourcePath.Text = lastPath;
                    this.InvalidateVisual();
                }
                else
                {
                    Utils.AppendLog("No Path found.. ");
                    MessageBox.Show("Please Select Connectivity Software Location.", "Select Connectivity Software Location.", MessageBoxButton.OK, MessageBoxImage.Warning);
                    // Called with null arguments to open the folder browser right away; the
                    // handler reads neither its sender nor its event arguments.
                    ButtonSelectSourcePath_Click(null, null);
                }

            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }

        }

        /// <summary>
        /// Opens a folder browser at the current source path; a cancelled or empty choice changes
        /// nothing. Otherwise both combos are emptied before the new tree is loaded.
        /// </summary>
        private void ButtonSelectSourcePath_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                String folderPath = Utils.BrowseFile(TextBoxSelectSourcePath.Text); 

                if (folderPath != null && folderPath != "")
                {
                    using (this.Dispatcher.DisableProcessing())
                    {
                        ComboBoxSelectApp.Items.Clear();
                        ComboBoxSelectConf.Items.Clear();
                    }
                    SelectSourcePathChangedEvent(folderPath);
                }
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }
        }

        /// <summary>
        /// Decides the kind of tree from its subfolders and sets ProtocolName, the matching
        /// environment variable and the window title. A "ConnSw" subfolder is used instead of the
        /// chosen folder when it exists. If the folder exists but has no "examples", the progress
        /// bar is hidden and the inputs stay disabled. For any non-empty path, the destination box
        /// is reset to the saved LastDestPath or to Documents.
        /// </summary>
        private void SelectSourcePathChangedEvent(String folderPath)
        {
            try
            {
                if (folderPath != null && folderPath != "")
                {
                    if (System.IO.Directory.Exists(folderPath))
                    {
                        SetEnableUI(false);
                        if (System.IO.Directory.Exists(System.IO.Path.Combine(folderPath, "ConnSw")))
                        {
                            folderPath = System.IO.Path.Combine(folderPath, "ConnSw");
                        }
                        // Emptying the box first makes the second assignment a real change even
                        // when the same path is chosen again, so the text-changed handler runs
                        // again; TextBoxSelectSourcePath_TextChanged ignores the empty text.
                        TextBoxSelectSourcePath.Text = "";
                        TextBoxSelectSourcePath.Text = folderPath;


                        if (System.IO.Directory.Exists(System.IO.Path.Combine(folderPath, "examples")))
                        {

                            String setEnvPath = folderPath;

                            // The checks run in order. A "zbpro" folder means BEESTACK_DIR_5_0_0,
                            // with a full-project copy preselected. No "nwk_ip" folder means a KW
                            // kind: KW01 when the path contains "kw01" in any case, KW40Z
                            // otherwise. A "nwk_ip" folder means KINETIS_THREAD_1_0_0.
                            if (System.IO.Directory.Exists(System.IO.Path.Combine(folderPath, "zbpro")))
                            {
                                RadioButtonCopyFullProj.IsChecked = true;
                                ProtocolName = BEESTACK_DIR_5_0_0;
                                Utils.SetEnvVar(BEESTACK_DIR_5_0_0, folderPath);
                                Title = "Project Cloner - BeeStack";
                            }
                            else if(!System.IO.Directory.Exists(System.IO.Path.Combine(folderPath, "nwk_ip")))
                            {
                                if (folderPath.ToLower().Contains("kw01"))
                                {
                                    // For the KW kinds the environment variable gets the folder
                                    // above ConnSw: C:\sdk\kw01\ConnSw gives C:\sdk\kw01.
                                    if(folderPath.ToLower().EndsWith("\\ConnSw".ToLower()))
                                    {
                                        setEnvPath = System.IO.Directory.GetParent(folderPath).FullName;
                                    }

                                    ProtocolName = KW01_KSDK13_FWK513_PATH;
                                    Utils.SetEnvVar(KW01_KSDK13_FWK513_PATH, setEnvPath);
                                    Title = "Project Cloner - KW01 Connectivity Software";
                                }
								else
                                {
                                    if(folderPath.ToLower().EndsWith("\\ConnSw".ToLower()))
                                    {
                                        setEnvPath = System.IO.Directory.GetParent(folderPath).FullName;
                                    }

                                    ProtocolName = KW40Z_KSDK13_FWK513_PATH;
                                    Utils.SetEnvVar(KW40Z_KSDK13_FWK513_PATH, setEnvPath);
                                    Title = "Project Cloner - KW40Z Connectivity Software";
                                }
                            }
                            else
                            {
                                ProtocolName = KINETIS_THREAD_1_0_0;
                                Utils.SetEnvVar(KINETIS_THREAD_1_0_0, folderPath);
                                Title = "Project Cloner - Thread";
                            }

                            // The path is remembered as LastSourcePath only when it has an
                            // examples folder.
                            Utils.SetUserSetting("LastSourcePath", folderPath);
                        }
                        else
                        {
                            ProgressBarProjectLoading.Visibility = System.Windows.Visibility.Hidden; 
                        }

                    }

                    String savePath = Utils.GetUserSetting("LastDestPath");
                    if (savePath != "")
                        TextBoxSelectDestPath.Text = savePath;
                    else
                        TextBoxSelectDestPath.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal);


                }
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }

        }
               


        /// <summary>
        /// Keeps asyncComboAppSelectedItem in step with the app combo and refills the
        /// configurations. When the selection is empty, as after the items are cleared, the first
        /// entry of ComboItemApps stands in if there is one.
        /// </summary>
        private void ComboBoxSelectApp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Utils.AppendLog("Selected App changed..");

                asyncComboAppSelectedItem = ComboBoxSelectApp.SelectedItem as ComboItem;

                if (asyncComboAppSelectedItem == null)
                {
                    if (ComboItemApps.Count != 0)
                    {
                        asyncComboAppSelectedItem = ComboItemApps[0];
                        Utils.AppendLog("Selected App changed.. " + asyncComboAppSelectedItem.ToString());
                    }
                }

                SelectConf();
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }

        }

        private void ComboBoxSelectConf_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

                Utils.AppendLog("Selected Conf changed..");

                asyncComboConfSelectedItem = ComboBoxSelectConf.SelectedItem as ComboItem;

                // Both texts stay empty when their combo has no selection.
                string app = "";
                string conf = "";
                if (ComboBoxSelectApp.SelectedItem != null)
                {
                    app = ComboBoxSelectApp.SelectedItem.ToString();
                }
                if (ComboBoxSelectConf.SelectedItem != null)
                {
                    conf = ComboBoxSelectConf.SelectedItem.ToString();
                    Utils.AppendLog("Selected Conf changed.. " + conf);
                }

                ComboItem item = new ComboItem();
                foreach (string protocolName in AppConfDict.Keys)
                {
                    foreach (string appConfName in AppConfDict[protocolName].Keys)
                    {
                        if (appConfName.ToLower().Contains(app.ToLower()))
                        {
                            item.Protocol = protocolName;
                            item.App = appConfName;
                        }
                    }
                }

                // The clone's name defaults to the selected app's text each time the configuration
                // changes; the user can edit it before pressing Start.
                TextBoxAppName.Text = app;



            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }
        }
    

        /// <summary>
        /// A chosen folder that exists becomes the destination and is saved as LastDestPath; a
        /// cancelled choice keeps the current path.
        /// </summary>
        private void ButtonSelectDestPath_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String prevPath = TextBoxSelectDestPath.Text;
                String folderPath = Utils.BrowseFile(prevPath);

                if (folderPath != null && folderPath != "" && System.IO.Directory.Exists(folderPath))
                {

                    TextBoxSelectDestPath.Text = folderPath;   
                    Utils.SetUserSetting("LastDestPath", folderPath);
                }

            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }
        }

        /// <summary>
        /// Every non-empty change starts a new scan, so typing a path starts one scan per
        /// keystroke; the lock in bgWorker_DoWorkSourcePathChanged runs them one after another.
        /// </summary>
        private void TextBoxSelectSourcePath_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                this.InvalidateVisual();
                if (TextBoxSelectSourcePath != null && TextBoxSelectSourcePath.Text != "")
                {
                    SelectSourcePathChanged();
                }
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);

            }
        }

        /// <summary>
        /// Also called from SetEnableUI with null arguments. Start is switched only when the
        /// destination contains ":\", as a drive-letter path does, and a configuration is listed:
        /// on with a non-empty app name, off without one. In any other case ButtonStart keeps its
        /// current state.
        /// </summary>
        private void TextBoxSelectDestPath_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CheckDestFolderExist();
                String path = TextBoxSelectDestPath.Text;
                if (path != null && path != "" && path.Contains(":\\") && ComboBoxSelectConf.Items.Count != 0)
                {
                    if (TextBoxAppName.Text != "")
                    {
                        ButtonStart.IsEnabled = true;
                    }
                    else
                    {
                        ButtonStart.IsEnabled = false; 
                    }

                    return;
                }
                
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }
        }

        private void RadioButtonCopyAppOnly_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void RadioButtonCopyFullProj_Checked(object sender, RoutedEventArgs e)
        {

        }

       
        /// <summary>
        /// Drops all logged entries by giving the log box a new, empty document.
        /// </summary>
        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                RichTextBlockResultLog.Document = new FlowDocument();
                this.Focus();
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }
        }
        /// <summary>
        /// Stores the current source text as the default, whether or not it has an examples folder.
        /// </summary>
        private void ButtonSaveSourcePathAsDefault_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Utils.SetUserSetting("LastSourcePath", TextBoxSelectSourcePath.Text);
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }
        }

        /// <summary>
        /// Opens the folder holding the clone's workspace file, or the &lt;destination&gt;\&lt;app
        /// name&gt; folder when no workspace is found.
        /// </summary>
        private void ButtonOpenDestPath_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String destPath = TextBoxSelectDestPath.Text;
                String destAppName = TextBoxAppName.Text;
                String destPathLocal = System.IO.Path.Combine(destPath, destAppName);

                String folderPath = destPathLocal;

                String workspace = FindWorkspace(destPathLocal, destAppName);
                if (workspace != "")
                {
                    folderPath = System.IO.Directory.GetParent(workspace).FullName;
                }
                Utils.OpenFolder(folderPath);
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }
           
        }

        /// <summary>
        /// Opens the clone's workspace file through Utils.OpenFile; when no workspace is found, it
        /// receives an empty string.
        /// </summary>
        private void ButtonOpenIARDestPath_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String destAppName = TextBoxAppName.Text;
                String destPathLocal = System.IO.Path.Combine(TextBoxSelectDestPath.Text, destAppName);

                Utils.OpenFile(FindWorkspace(destPathLocal, destAppName));
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }
        }

        /// <summary>
        /// The first "&lt;app name&gt;.eww" found under the cloned project, or "" when there is none.
        /// </summary>
        private static String FindWorkspace(String destPathLocal, String destAppName)
        {
            // The EndsWith test, without regard to case, keeps only results whose path ends with
            // the workspace file name; the first one found wins.
            List<string> list = Utils.DirSearch(destPathLocal, destAppName + ".eww");
            foreach (string path in list)
            {
                if (path.ToLower().EndsWith((destAppName + ".eww").ToLower()))
                {
                    return path;
                }
            }
            return "";
        }

        /// <summary>
        /// Locks the whole window, including the source path controls that SetEnableUI leaves
        /// alone. It then snapshots every value StartTransferProject needs into the async fields
        /// and starts the copy on a BackgroundWorker; bgWorker_RunWorkerCompleted unlocks the
        /// window. Both combos need a selection here: SelectedItem.ToString throws otherwise, and
        /// the catch logs it with the window still locked.
        /// </summary>
        private void ButtonStart_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                SetEnableUI(false); 
                RichTextBlockResultLog.IsEnabled = false;
                ButtonStart.IsEnabled = false;
                ButtonOpenDestPath.IsEnabled = false;
                ButtonSelectSourcePath.IsEnabled = false;
                TextBoxSelectSourcePath.IsEnabled = false;

                BackgroundWorker bgWorker = new BackgroundWorker();
                bgWorker.DoWork += new DoWorkEventHandler(bgWorker_DoWork);
                bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_RunWorkerCompleted);

                asyncComboBoxSelectAppSelectedItem = ComboBoxSelectApp.SelectedItem.ToString();
                asyncComboAppSelectedItem = ComboBoxSelectApp.SelectedItem as ComboItem;
                asyncComboConfSelectedItem = ComboBoxSelectConf.SelectedItem as ComboItem;
                asyncCheckBoxOverrideFiles = true;
                asyncTextBoxSelectDestPathText = TextBoxSelectDestPath.Text;
                asyncComboBoxSelectConfSelectedItem = ComboBoxSelectConf.SelectedItem.ToString();
                asyncAppNameTextBoxText = TextBoxAppName.Text;
                asyncTextBoxSelectSourcePathText = TextBoxSelectSourcePath.Text;

                // The worker argument is whether "copy app only" is checked; bgWorker_DoWork turns
                // it into the full-transfer flag.
                bgWorker.RunWorkerAsync(RadioButtonCopyAppOnly.IsChecked);

            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }


        }


        /// <summary>
        /// Runs the scan on the worker thread; any exception that escapes it is logged here.
        /// </summary>
        private void bgWorker_DoWorkSourcePathChanged(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Scans started by quick successive path changes run one after another, because
                // each one clears and refills the same dictionary.
                lock (AppConfDict)
                {
                    SelectSourcePathChangedScan();
                }
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);

            }

        }

        /// <summary>
        /// Raised when a scan ends. It re-enables both combos and rebuilds their lists from
        /// AppConfDict; RefreshAppsAndConf then sets the other inputs through SetEnableUI,
        /// depending on whether anything was found.
        /// </summary>
        private void bgWorker_DoWorkSourcePathChanged_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {

                if (ShowDebugLog)
                {
                    Utils.AppendLog("Scan Files completed..");
                    UpdateLogAsync("Scan Files completed..\n");
                }

                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate () {

                    ComboBoxSelectApp.IsEnabled = true;
                    ComboBoxSelectConf.IsEnabled = true;
                    
                    this.InvalidateVisual();

                }));

                RefreshAppsAndConfAsync();
                

            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }
        }

        /// <summary>
        /// Raised when a clone ends, whatever its outcome. It unlocks all controls and lets
        /// CheckDestFolderExist set the open-folder buttons from whether the new folder exists.
        /// </summary>
        private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                SetEnableUI(true);
                ProgressBarProjectLoading.Visibility = System.Windows.Visibility.Hidden; 
                ButtonSelectSourcePath.IsEnabled = false;
				

                ButtonStart.IsEnabled = true;
                RichTextBlockResultLog.IsEnabled = true;
                ButtonSelectSourcePath.IsEnabled = true;
                ButtonOpenDestPath.IsEnabled = true;
                TextBoxSelectSourcePath.IsEnabled = true;
                CheckDestFolderExist();
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }

        }

        /// <summary>
        /// e.Argument holds the "copy app only" state, so the flag is inverted: true gives
        /// fullProjectTransfer false, and false gives true.
        /// </summary>
        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                StartTransferProject((Boolean)e.Argument == false);
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }

        }

        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke. AddComplexLink adds the entry to
        /// richTextBox; the empty paragraph then added to RichTextBlockResultLog, whichever box was
        /// passed, separates the entry from the next one.
        /// </summary>
        private void UpdateLog(System.Windows.Controls.RichTextBox richTextBox, List<LinkItem> links)
        {
            Paragraph para = new Paragraph();
         
            AddComplexLink(richTextBox, links);

            RichTextBlockResultLog.Document.Blocks.Add(para);
            RichTextBlockResultLog.ScrollToEnd(); 

        }

        /// <summary>
        /// Adds one log entry. A single plain item is appended as text; otherwise the items become
        /// one paragraph of text runs and hyperlinks, and the box scrolls to the end.
        /// </summary>
        public void AddComplexLink(System.Windows.Controls.RichTextBox richTextBox, List<LinkItem> links)
        {

            // This fast path returns before scrolling; UpdateLog scrolls afterwards.
            if(links.Count == 1 && links[0].Link == "")
            { 
                  richTextBox.AppendText(links[0].Text);
                  return;
            }

            Paragraph para = new Paragraph();
           
            para.LineHeight = 1;
            para.Margin = new Thickness(0);
            foreach (LinkItem link in links)
            { 
                if (link.Link != "")
                {
                    Hyperlink hyperlink = new Hyperlink();
                    hyperlink.IsEnabled = true;
                    hyperlink.Inlines.Add(link.Text);
                    // A link such as a folder path becomes a file URI. A string that Uri can't
                    // parse throws UriFormatException, which AddComplexLink does not catch.
                    hyperlink.NavigateUri = new Uri(link.Link);
                    // Clicking the link starts its local path through the Windows shell, which
                    // opens folders and files as a double-click would, with the path's own folder
                    // as working directory; any failure is ignored.
                    hyperlink.RequestNavigate += new RequestNavigateEventHandler(
                        (sender, args) =>
                        {
                            try {
                                System.Diagnostics.Process.Start(
                                    new System.Diagnostics.ProcessStartInfo()
                                    {
                                        CreateNoWindow = true,
                                        UseShellExecute = true,
                                        RedirectStandardOutput = false,
                                        WindowStyle = ProcessWindowStyle.Maximized,
                                        WorkingDirectory = Path.GetDirectoryName(args.Uri.LocalPath),
                                        FileName = args.Uri.LocalPath,
                                        Arguments = "",
                                    });

                            }
                            catch (Exception ex)
                            {
                            }
                        } 
                    );
                    para.Inlines.Add(hyperlink);
                } else
                {
                    para.Inlines.Add(link.Text);
                }

            }
            richTextBox.Document.Blocks.Add(para);
            richTextBox.ScrollToEnd();
        }


        protected void linkUrl_Click(object sender, RoutedEventArgs e)
        {
           
        }

        /// <summary>
        /// Overloads for use from the worker thread: plain text becomes a single LinkItem without a
        /// link, and a false showDebugLog drops the text. All of them end in Dispatcher.Invoke,
        /// which blocks the caller until the UI thread has added the entry.
        /// </summary>
        private void UpdateLogAsync(string text)
        { 
               UpdateLogAsync(text, true);
        }
        private void UpdateLogAsync(string text, bool showDebugLog)
        {

            if (showDebugLog == true)
            {
                List<LinkItem> links = new List<LinkItem>();
                links.Add(new LinkItem(text, ""));
                UpdateLogAsync(RichTextBlockResultLog, links);
            }
        }

        private void UpdateLogAsync(List<LinkItem> links)
        {
            UpdateLogAsync(RichTextBlockResultLog, links);
        }

        private void UpdateLogAsync(System.Windows.Controls.RichTextBox richTextBox, List<LinkItem> links)
        {
            this.Dispatcher.Invoke(new UpdateLogCallback(this.UpdateLog), new object[] { richTextBox, links });
        }

        private void StartTransferProject(Boolean fullProjectTransfer)
        {
            // Runs on the worker thread and uses only the async snapshots. It stops with a log
            // message when <destination>\<app name> has any entry, or when one of the source and
            // destination paths contains the other. Otherwise it finds the selected .ewp in
            // AppConfDict, copies its folder, then copies the source folders for the kind and copy
            // mode while rewriting references in the parsed project tree. It writes those
            // rewritten references into the copied .ewp and .ewd, and finally renames every file
            // in the new folder to the app name, fixing workspace paths on the way.
            try
            {              

                String destAppFolder = System.IO.Path.Combine(asyncTextBoxSelectDestPathText, asyncAppNameTextBoxText);
             
                // An existing empty folder is accepted; one holding any file or subfolder stops
                // the clone before anything is written.
                if (Directory.Exists(destAppFolder))
                {
                    DirectoryInfo di = new DirectoryInfo(destAppFolder);
                   

                    if(di.GetFileSystemInfos().Length != 0)
                    {
                        UpdateLogAsync("Warning! Destination folder is not empty: " + di);
                        return;
                    }                    
                }

                // A plain substring test that ignores case and uses the destination root, not the
                // new folder. Source C:\sw with destination C:\sw\out is refused, and so is
                // destination C:\swap, since "c:\swap" contains "c:\sw".
                if(asyncTextBoxSelectSourcePathText.ToLower().Contains(asyncTextBoxSelectDestPathText.ToLower())
                    || asyncTextBoxSelectDestPathText.ToLower().Contains(asyncTextBoxSelectSourcePathText.ToLower()))
                {
                    UpdateLogAsync("Clone process failed. Source and Destination paths are the same. Destination folder must be changed.");

                    return;
                }

                if (asyncComboBoxSelectAppSelectedItem != "")
                {               
                  
                    
                    Boolean overrideFiles = true;
                    
                    string protocolSource = asyncComboBoxSelectAppSelectedItem;

                    // The configuration item supplies the three dictionary keys. For the KW kinds,
                    // SelectConf removed the "app_" prefix from App, so it is added back to match
                    // the keys from the scan.
                    String protocolName = this.asyncComboConfSelectedItem.Protocol;
                    String appFolderName = this.asyncComboConfSelectedItem.App;
                    String confName = asyncComboConfSelectedItem.Conf;
                    if (ProtocolName.ToLower() == KW01_KSDK13_FWK513_PATH.ToLower() || ProtocolName.ToLower() == KW40Z_KSDK13_FWK513_PATH.ToLower())
                    {
                        appFolderName = "app_" + appFolderName;
                    }

                    if (AppConfDict.ContainsKey( protocolName))
                    {
                        if (AppConfDict[ protocolName].ContainsKey( appFolderName))
                        {

                            // destPath and destPathLocal both hold <destination>\<app name>, the
                            // folder the clone is built in.
                            String destPath = System.IO.Path.Combine(asyncTextBoxSelectDestPathText, asyncAppNameTextBoxText);
                            if (asyncComboBoxSelectConfSelectedItem != null)
                            {
                                String comboBoxSelectConfSelectedItem = asyncComboBoxSelectConfSelectedItem;
                                String destPathLocal = System.IO.Path.Combine(asyncTextBoxSelectDestPathText, asyncAppNameTextBoxText);
                                String sourcePath = asyncTextBoxSelectSourcePathText;
                                String sourceEwpPathDir = null;

                                if (AppConfDict[protocolName].ContainsKey( appFolderName))
                                {
                                    if (AppConfDict[ protocolName][ appFolderName].ContainsKey( confName))
                                    {
                                        String filePath = AppConfDict[ protocolName][ appFolderName][ confName];

                                        String fileName = Path.GetFileName(filePath);

                                        // The copied .ewp keeps its original file name until the
                                        // rename step at the end.
                                        String ewpDestFile = System.IO.Path.Combine(asyncTextBoxSelectDestPathText, asyncAppNameTextBoxText + "\\" + fileName);

                                        String ewpDestFileFull = ewpDestFile;

                                        sourceEwpPathDir = Path.GetDirectoryName(filePath);

                                        String sourceEwpFileName = Path.GetFileNameWithoutExtension(filePath);

                                        
                                        if(destPath != "" && File.Exists(filePath))
                                        {
                                            // Files in the new folder already named <app name>.*
                                            // are deleted first, because the rename step later
                                            // moves files to exactly those names.
                                            List<string> list = new List<string>();
                                            Utils.SearchFilesInDir(destPath, ref list, asyncAppNameTextBoxText + ".*", false);
                                             foreach (string path in list)
                                             {
                                                 File.Delete(path);
                                             }

                                        
                                            // The .ewp is parsed into a tree. If that gives no
                                            // node, nothing is copied, but the rename step below
                                            // still runs.
                                            TreeNodeExReader reader = new TreeNodeExReader(filePath);
                                            if (reader.Node != null)
                                            {

                                                // Copies the folder that holds the .ewp into the new
                                                // folder, passing the .ewp's base name as the fourth
                                                // argument.
                                                Utils.CopyFolder(sourceEwpPathDir, destPath, overrideFiles, sourceEwpFileName);

                                                List<LinkItem> errorList = new List<LinkItem>();
                                                // The log header shows the source folder and the new
                                                // folder as clickable links; the app entry is plain
                                                // text.
                                                errorList.Add(new LinkItem("Start Cloning  ", ""));
                                                String time = DateTime.Now.ToLongDateString() + ", " + DateTime.Now.ToLongTimeString();
                                                errorList.Add(new LinkItem("  " + time + "..", ""));
                                                errorList.Add(new LinkItem("\n  ", ""));
                                                errorList.Add(new LinkItem("Source Folder: ", ""));
                                                errorList.Add(new LinkItem("" + sourceEwpPathDir, sourceEwpPathDir));
                                                errorList.Add(new LinkItem("\n  ", ""));
                                                errorList.Add(new LinkItem("Selected App : ",""));
                                                errorList.Add(new LinkItem("" + fileName, ""));
                                                errorList.Add(new LinkItem("\n  ", ""));
                                                errorList.Add(new LinkItem("Root Folder  : ", ""));
												errorList.Add(new LinkItem("" + destPath, destPath));
                                                UpdateLogAsync(errorList);

                                                String selectPcVersion = ProtocolName;

                                                // Each kind and copy mode picks its own copy steps;
                                                // each step copies files, pairs source and
                                                // destination paths and rewrites the matching
                                                // references in reader.Node through Replace.
                                                // App-only copies: KINETIS_THREAD_1_0_0 copies its
                                                // app, boards and platform folders, the KW kinds use
                                                // Generic_CopyFolderSmart with extra files, and
                                                // BEESTACK copies its app and zbpro folders. Full
                                                // copies use Generic_CopyFolderSmart without extra
                                                // files, then Generic_CopyFullEwpProject. Their
                                                // messages reach the log only with ShowDebugLog.
                                                if (ProtocolName.ToLower() == KINETIS_THREAD_1_0_0.ToLower())
                                                {
                                                    if (fullProjectTransfer == false)
                                                    {
                                                        String msg = "";
                                                        // Default copy
                                                        msg = msg + Thread_CopyAppFolder(reader.Node, filePath, ewpDestFileFull, sourcePath, destPath, protocolSource, comboBoxSelectConfSelectedItem, overrideFiles);


                                                        msg = msg + Thread_CopyBoardsFolder(reader.Node, filePath, ewpDestFileFull, sourcePath, destPath, protocolSource, comboBoxSelectConfSelectedItem, overrideFiles);


                                                        msg = msg + Thread_CopyPlatformFolder(reader.Node, filePath, ewpDestFileFull, sourcePath, destPath, protocolSource, comboBoxSelectConfSelectedItem, overrideFiles);

                                                        UpdateLogAsync(msg, this.ShowDebugLog);

                                                    }
                                                    else
                                                    {
                                                        String msg = "";

                                                        msg = msg + Generic_CopyFolderSmart(reader.Node, filePath, ewpDestFileFull, sourcePath, destPath, protocolSource, comboBoxSelectConfSelectedItem, overrideFiles, false);
                                                        msg = msg + Generic_CopyFullEwpProject(reader.Node, filePath, ewpDestFileFull, sourcePath, destPath, protocolSource, comboBoxSelectConfSelectedItem, overrideFiles);

                                                        UpdateLogAsync(msg, this.ShowDebugLog);
                                                    }
                                                }
                                                else
                                                    if (ProtocolName.ToLower() == KW01_KSDK13_FWK513_PATH.ToLower() || ProtocolName.ToLower() == KW40Z_KSDK13_FWK513_PATH.ToLower())
                                                {
                                                    if (fullProjectTransfer == false)
                                                    {
                                                        String msg = "";

                                                        msg = msg + Generic_CopyFolderSmart(reader.Node, filePath, ewpDestFileFull, sourcePath, destPath, protocolSource, comboBoxSelectConfSelectedItem, overrideFiles, true);

                                                        UpdateLogAsync(msg, this.ShowDebugLog);
                                                    }
                                                    else
                                                    {
                                                        String msg = "";

                                                        msg = msg + Generic_CopyFolderSmart(reader.Node, filePath, ewpDestFileFull, sourcePath, destPath, protocolSource, comboBoxSelectConfSelectedItem, overrideFiles, false);
                                                        msg = msg + Generic_CopyFullEwpProject(reader.Node, filePath, ewpDestFileFull, sourcePath, destPath, protocolSource, comboBoxSelectConfSelectedItem, overrideFiles);

                                                        UpdateLogAsync(msg, this.ShowDebugLog);
                                                    }
                                                }
                                                else
                                                    if (ProtocolName.ToLower() == BEESTACK_DIR_5_0_0.ToLower())
                                                {
                                                    if (fullProjectTransfer == false)
                                                    {
                                                        String msg = "";

                                                        // Default copy
                                                        msg = msg + BeeStack_CopyAppFolder(reader.Node, filePath, ewpDestFileFull, sourcePath, destPath, protocolSource, comboBoxSelectConfSelectedItem, overrideFiles);
                                                        msg = msg + BeeStack_CopyZbProFolder(reader.Node, filePath, ewpDestFileFull, sourcePath, destPath, protocolSource, comboBoxSelectConfSelectedItem, overrideFiles);
                                                        UpdateLogAsync(msg, this.ShowDebugLog);

                                                    }
                                                    else
                                                    {
                                                        String msg = "";

                                                        msg = msg + Generic_CopyFolderSmart(reader.Node, filePath, ewpDestFileFull, sourcePath, destPath, protocolSource, comboBoxSelectConfSelectedItem, overrideFiles, false);
                                                        msg = msg + Generic_CopyFullEwpProject(reader.Node, filePath, ewpDestFileFull, sourcePath, destPath, protocolSource, comboBoxSelectConfSelectedItem, overrideFiles);

                                                        UpdateLogAsync(msg, this.ShowDebugLog);
                                                    }
                                                }




                                                //Clone ewp nodes before replace
                                                reader.Node.CloneOnlyEwpProject(sourcePath, sourceEwpPathDir, destPath, selectPcVersion, overrideFiles);

                                                // The node list is taken after the copy steps and
                                                // CloneOnlyEwpProject. ReplaceNodeValues applies
                                                // each node's Value-to-NewValue pair to the copied
                                                // .ewp as plain text, so the file's layout stays as
                                                // copied.
                                                List<TreeNodeEx> allSourcePathValuesBeforeReplace = reader.Node.GetAllNodes(true);
                                                String fileContents = ReplaceNodeValues(Utils.LoadFile(ewpDestFile), allSourcePathValuesBeforeReplace);


                                                Utils.SaveFile(ewpDestFile, fileContents, false);

                                                // The debugger settings file has the same base name
                                                // as the .ewp, with the .ewd extension; its copy beside
                                                // the new .ewp receives the same two-pass replacements.
                                                String ewdFileName = Path.GetFileNameWithoutExtension(filePath);
                                                String ewdFileExt = ".ewd";
                                                String ewdSourceDir = Path.GetDirectoryName(ewpDestFile);
                                                String ewdSourceFile = System.IO.Path.Combine(ewdSourceDir, ewdFileName + ewdFileExt);


                                                String fileEwdContents = ReplaceNodeValues(Utils.LoadFile(ewdSourceFile), allSourcePathValuesBeforeReplace);

                                                Utils.SaveFile(ewdSourceFile, fileEwdContents, false);

                                            }
                                        }
                                    }
                                }

                                //Rename app
                                {
                                    // Rename step: each file that Utils.SearchFilesInDir lists for
                                    // the new folder is moved to <app name> plus its own
                                    // extension, so r_kw24.ewp and r_kw24.ewd become myapp.ewp and
                                    // myapp.ewd. Two files with the same extension get the same
                                    // target name.
                                    List<string> list = new List<string>();
                                    Utils.SearchFilesInDir(destPathLocal, ref list, "*.*", false);
                                    foreach (string path in list)
                                    {

                                        String fileName = asyncAppNameTextBoxText;
                                        String fileNameOnly = Path.GetFileNameWithoutExtension(path);
                                        String fileExt = Path.GetExtension(path);
                                        String fileDest = System.IO.Path.Combine(destPathLocal , fileName + fileExt);

                                        if (fileExt.ToLower() == ".eww".ToLower())
                                        {
                                            // In a workspace file, every occurrence of its old
                                            // base name is replaced by the app name, which also
                                            // renames the reference to a project of that name.
                                            String fileContents = Utils.LoadFile(path);
                                            fileContents = fileContents.Replace(fileNameOnly, fileName);
                                            

                                            TreeNodeExReader reader = new TreeNodeExReader(path);
                                            if (reader.Node != null)
                                            {
                                                String selectPcVersion = ProtocolName;

                                                // The workspace is also parsed as a tree, run
                                                // through CloneOnlyEwpProject, and given the tree's
                                                // Replace from the source .ewp folder to the new
                                                // folder.
                                                reader.Node.CloneOnlyEwpProject(sourcePath, sourceEwpPathDir, destPath, selectPcVersion, overrideFiles);


                                                reader.Node.Replace(sourceEwpPathDir, destPath);

                                                List<TreeNodeEx> allSourcePathValuesBeforeReplace =
                                                       new List<TreeNodeEx>();
                                                allSourcePathValuesBeforeReplace = reader.Node.GetAllNodes(false);

                                                foreach (TreeNodeEx value in allSourcePathValuesBeforeReplace)
                                                {
                                                    if (value.Value != null)
                                                    {
                                                        // Only values containing a path separator are
                                                        // treated as paths. One that names the old project
                                                        // file is skipped, because the name replacement
                                                        // above has already changed it in the text.
                                                        if (value.Value.Contains("/") || value.Value.Contains("\\"))
                                                        {

                                                            if (value.Value.ToLower().Contains(fileNameOnly.ToLower() + ".ewp"))
                                                            {
                                                                continue;
                                                            }


                                                            Boolean isRelative = false;
                                                            String sourceFullPath = "";
                                                            String valueFileNameRelativeSource = "";
                                                            String valueFileNameInThirdPath = "";
                                                            String WS_DIR = "$WS_DIR$/";
                                                            // Paths relative to the workspace folder start with
                                                            // "$WS_DIR$/", and that prefix is found without
                                                            // regard to case. Such a path is rebased: made
                                                            // relative to the source .ewp folder, then to the
                                                            // new folder, turned back to forward slashes and
                                                            // written, with the prefix, in place of the old
                                                            // text.
                                                            if (value.Value.ToLower().Contains(WS_DIR.ToLower()))
                                                            {
                                                                isRelative = true;
                                                            }
                                                           

                                                            if (isRelative == true)
                                                            {
                                                                sourceFullPath = value.Value.Replace(WS_DIR, "").Replace("/", "\\");
                                                                valueFileNameRelativeSource = value.Value.Replace(WS_DIR, "").Replace("/", "\\");

                                                                String pathRelativeToSourceEwp = Utils.GetRelativePath(sourceFullPath, sourceEwpPathDir);
                                                                valueFileNameInThirdPath= Utils.GetRelativePath(pathRelativeToSourceEwp, destPathLocal).Replace("\\", "/");

                                                                fileContents = fileContents.Replace(value.Value, WS_DIR + valueFileNameInThirdPath);

                                                            }

                                                        }
                                                    }
                                                }


                                                Utils.SaveFile(path, fileContents, false);
                                            }


                                        }

                                        // Every listed file is moved, the workspace included,
                                        // after any rewrite of its contents.
                                        Utils.MoveFile(path, fileDest); 
                                    }
                                }
                            }
                        }

                    }

                    
                    // Logged whenever an app was selected and no exception occurred, including
                    // when a dictionary lookup above found nothing to copy.
                    UpdateLogAsync("Cloning completed..\n"); 
                }
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }
        }

        
        /// <summary>
        /// Each node pairs an old Value with its NewValue. The nodes not marked SecondWave are
        /// applied to the text first and the SecondWave nodes after them, so the SecondWave
        /// replacements see text the first pass has already rewritten; swapping the passes changes
        /// the result.
        /// </summary>
        private static String ReplaceNodeValues(String text, List<TreeNodeEx> values)
        {
            foreach (Boolean secondWave in new Boolean[] { false, true })
            {
                foreach (TreeNodeEx value in values)
                {
                    if (value.SecondWave == secondWave)
                    {
                        text = text.Replace(value.Value, value.NewValue);
                        // Each value is also replaced in its other slash style. A Value without
                        // "/" is tried again with "\" turned into "/" on both sides, and a Value
                        // with "/" is tried with "/" turned into "\". Example: Value
                        // "$PROJ_DIR$\..\a.c" with NewValue "$PROJ_DIR$\..\b\a.c" also turns
                        // "$PROJ_DIR$/../a.c" into "$PROJ_DIR$/../b/a.c". An empty Value makes
                        // String.Replace throw ArgumentException.
                        if (!value.Value.Contains("/"))
                        {
                            text = text.Replace(value.Value.Replace("\\", "/"), value.NewValue.Replace("\\", "/"));
                        }
                        else
                        {
                            text = text.Replace(value.Value.Replace("/", "\\"), value.NewValue.Replace("/", "\\"));
                        }
                    }
                }
            }
            return text;
        }

/*
    @in: projectTreeNode project tree that will be replaced
    @in: sourceEwpPath filepath of .ewp file with original source
    @in: destEwpPath filepath of .ewp file with destination data
    @in: threadFolder root source folder data according to selected path
    @in: confDestPathFolder root destination folder according to user input
    @in: appSource application name option selected
    @in: confSource option folder selected
    @in: overrideFiles parameter indicating to override or not existing files
    
    @return: empty string or error message
*/
        private String Thread_CopyBoardsFolder(TreeNodeEx treeNode, String sourceEwpPath, String destEwpPath, String threadFolder, String confDestPathFolder, String appSource, String confSource, Boolean overrideFiles)
        {
            // Copies boards\common whole, plus each folder in boards any underscore-separated part
            // of whose name appears in confSource, then rewrites the project tree for all copied
            // files. Every board folder, copied or not, also goes into the lists as a folder pair,
            // so references to board folders are rewritten too. A missing boards folder makes
            // GetDirectories throw; the catch logs it and returns an empty string, with
            // boards\common already copied.
            try
            {
                string error = "";

                if(System.IO.Directory.Exists(threadFolder))
                { 
                    List<string> sourceFilesBefore = new List<string>();
                    List<string> destFilesBefore = new List<string>();

                    String workingFolder = System.IO.Path.Combine(threadFolder, "boards\\common\\");
                    String workingFolderDest = System.IO.Path.Combine(confDestPathFolder, "boards\\common\\");

                    if(Directory.Exists(workingFolder))
                    {
                        Utils.CopyFolder(workingFolder, workingFolderDest, overrideFiles);

                        // Source and copy are listed right after copying, one after the other, so
                        // the two lists can pair up by index in Replace.
                        Utils.DirSearch(workingFolder, ref sourceFilesBefore, "");
                        Utils.DirSearch(workingFolderDest, ref destFilesBefore, "");
                    }


                    String workingFolderSingleApps = System.IO.Path.Combine(threadFolder, "boards\\");

                    foreach (string appFolder in Directory.GetDirectories(workingFolderSingleApps))
                    {
                        // Folder pairs are stored without a trailing backslash; the destination
                        // form always has one to strip.
                        if(appFolder.EndsWith("\\"))
                        {
                            sourceFilesBefore.Add(appFolder.Substring(0, appFolder.Length -1));
                        } else
                        {
                            sourceFilesBefore.Add(appFolder);
                        }
                      
                        String appName = Path.GetFileName(appFolder);
                        String appFolderDest = System.IO.Path.Combine(confDestPathFolder, "boards\\" + appName +"\\");

                        

                        if (appFolderDest.EndsWith("\\"))
                        {
                            destFilesBefore.Add(appFolderDest.Substring(0, appFolderDest.Length - 1));
                        } else
                        {
                            destFilesBefore.Add(appFolderDest);
                        }


                        // Example: folder "usb_kw24d" splits into "usb" and "kw24d", and a
                        // confSource containing either part, in any case, copies the folder. The
                        // first matching part copies it once and ends the search.
                        String[] splitted =  Path.GetFileName(appFolder).Split(new char[] { '_' });
                        foreach (string search in splitted)
                        {
                            if (confSource.ToLower().Contains(search.ToLower()))
                            {

                                if (Directory.Exists(appFolder))
                                {
                                    Utils.CopyFolder(appFolder, appFolderDest, overrideFiles);

                                    Utils.DirSearch(appFolder, ref sourceFilesBefore, "");
                                    Utils.DirSearch(appFolderDest, ref destFilesBefore, "");
                                }
                                break;
                            } 
                        }
                    }
                    error += Replace(treeNode, sourceEwpPath, destEwpPath, sourceFilesBefore, destFilesBefore);
                }
                return error;
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }
            return "";
        }

/*
    @in: sourceEwpPath filepath of .ewp file with original source
    @in: destEwpPath filepath of .ewp file with destination data
    @in: threadFolder root source folder data according to selected path
    @in: confDestPathFolder root destination folder according to user input
    @in: appSource application name option selected
    @in: confSource option folder selected
    @in: overrideFiles parameter indicating to override or not existing files
    
    @return: empty string or error message
*/
        private String CopyFrameworkFolder(TreeNodeEx treeNode, String sourceEwpPath, String destEwpPath, String threadFolder, String confDestPathFolder, String appSource, String confSource, Boolean overrideFiles)
        {
            // Copies the framework folder of threadFolder whole into the destination and rewrites
            // the project tree for every copied file. The four GetParent calls need the .ewp to
            // lie at least four folders deep. Otherwise GetParent returns null, reading FullName
            // throws, and the catch returns an empty string before anything is copied.
            try
            {
                string error = "";
                if(System.IO.Directory.Exists(threadFolder))
                {
                    List<string> sourceFilesBefore = new List<string>();
                    List<string> destFilesBefore = new List<string>();
                    
                    String srcBasePath = sourceEwpPath;
                    String srcAppConfPath = System.IO.Directory.GetParent(srcBasePath).FullName;
                    String appBasePath = System.IO.Directory.GetParent(srcAppConfPath).FullName;
                    String appRemotePath = System.IO.Directory.GetParent(appBasePath).FullName;

                    String appName = System.IO.Directory.GetParent(appRemotePath).FullName;

                    appRemotePath.ToLower().Replace(appName.ToLower() + "\\", "");


                    //framework COPY
                    String workingFolder = System.IO.Path.Combine(threadFolder, "framework\\");
                    String workingFolderDest = System.IO.Path.Combine(confDestPathFolder, "framework\\");

                    if (Directory.Exists(workingFolder))
                    {
                        Utils.CopyFolder(workingFolder, workingFolderDest, overrideFiles);

                        Utils.DirSearch(workingFolder, ref sourceFilesBefore, "");
                        Utils.DirSearch(workingFolderDest, ref destFilesBefore, "");

                    }
                    error += Replace(treeNode, sourceEwpPath, destEwpPath, sourceFilesBefore, destFilesBefore);
                }               
                return error;
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }
            return "";
        }

/*
    @in: projectTreeNode project tree that will be replaced
    @in: sourceEwpPath filepath of .ewp file with original source
    @in: destEwpPath filepath of .ewp file with destination data
    @in: threadFolder root source folder data according to selected path
    @in: confDestPathFolder root destination folder according to user input
    @in: appSource application name option selected
    @in: confSource option folder selected
    @in: overrideFiles parameter indicating to override or not existing files
    
    @return: empty string or error message
*/
        private String Thread_CopyPlatformFolder(TreeNodeEx treeNode, String sourceEwpPath, String destEwpPath, String threadFolder, String confDestPathFolder, String appSource, String confSource, Boolean overrideFiles)
        {
            // Same pattern for platform\devices: the folder is copied whole and its files are
            // paired for Replace. The GetParent chain throws for a .ewp fewer than four folders
            // deep, and the catch then returns an empty string before any copying.
            try
            {
                string error = "";
                if (System.IO.Directory.Exists(threadFolder))
                {
                    List<string> sourceFilesBefore = new List<string>();
                    List<string> destFilesBefore = new List<string>();

                    String srcBasePath = sourceEwpPath;
                    String srcAppConfPath = System.IO.Directory.GetParent(srcBasePath).FullName;
                    String appBasePath = System.IO.Directory.GetParent(srcAppConfPath).FullName;
                    String appRemotePath = System.IO.Directory.GetParent(appBasePath).FullName;

                    String appName = System.IO.Directory.GetParent(appRemotePath).FullName;

                    appRemotePath.ToLower().Replace(appName.ToLower() + "\\", "");

                    //platform COPY
                    String workingFolder = System.IO.Path.Combine(threadFolder, "platform\\devices\\");
                    String workingFolderDest = System.IO.Path.Combine(confDestPathFolder, "platform\\devices\\");

                    if (Directory.Exists(workingFolder))
                    {
                        Utils.CopyFolder(workingFolder, workingFolderDest, overrideFiles);

                        Utils.DirSearch(workingFolder, ref sourceFilesBefore, "");
                        Utils.DirSearch(workingFolderDest, ref destFilesBefore, "");
                    }
                    
                    error += Replace(treeNode, sourceEwpPath, destEwpPath, sourceFilesBefore, destFilesBefore);
                }
                return error;
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }
            return "";
        }

        private String Generic_CopyFolderSmart(TreeNodeEx treeNode, String sourceEwpPath, String destEwpPath, String threadFolder, String confDestPathFolder, String appSource, String confSource, Boolean overrideFiles, Boolean copyAditionalFiles)
        {
            // Chooses single files from the whole examples tree, a common folder beside it and,
            // with copyAditionalFiles, the boards and platform folders of threadFolder. Each
            // chosen file is copied to the same relative place under confDestPathFolder, and the
            // project tree is rewritten for them. The .ewp is expected six folders below the tree
            // root, as in root\examples\<protocol>\<app>\<build>\<conf>\x.ewp. Entries that
            // File.Exists rejects are kept as path pairs without being copied.
            try
            {
                string error = "";
                if (System.IO.Directory.Exists(threadFolder))
                {
                    List<string> sourceFilesBefore = new List<string>();
                    List<string> destFilesBefore = new List<string>();
                    
                    // Example: C:\sw\examples\thread\router\build\iar\x.ewp gives appBasePath
                    // C:\sw\examples\thread\router, protocolPath C:\sw\examples\thread,
                    // examplesPath C:\sw\examples and rootPath C:\sw.
                    String srcBasePath = sourceEwpPath;
                    String srcAppConfPath = System.IO.Directory.GetParent(srcBasePath).FullName;
                    String buildPath = System.IO.Directory.GetParent(srcAppConfPath).FullName;
                    String appBasePath = System.IO.Directory.GetParent(buildPath).FullName;
                    String protocolPath = System.IO.Directory.GetParent(appBasePath).FullName;
                    String examplesPath = System.IO.Directory.GetParent(protocolPath).FullName;
                    String rootPath = System.IO.Directory.GetParent(examplesPath).FullName;
                    


                    List<String> allSourceDocsAvaliable = new List<string>();
                    allSourceDocsAvaliable = Utils.DirSearch(examplesPath);



                    String otherFrameworksPath = System.IO.Path.Combine(rootPath , "common");
                    if (System.IO.Directory.Exists(otherFrameworksPath))
                    {
                        Utils.DirSearch(otherFrameworksPath, ref allSourceDocsAvaliable);
                    }

                    String appName = "";

                    
                    if (copyAditionalFiles == true)
                    {
                        String boardsPath = System.IO.Path.Combine(threadFolder , "boards");
                        if (System.IO.Directory.Exists(boardsPath))
                        {
                            Utils.DirSearch(boardsPath, ref allSourceDocsAvaliable);
                        }

                        // appName is protocolPath relative to examples, "thread" in the example
                        // above. The KW kinds set it only with copyAditionalFiles; otherwise it
                        // stays empty, and every Contains test on an empty string is true.
                        appName = protocolPath.Replace(examplesPath + "\\", "");


                        String platformPath = System.IO.Path.Combine(threadFolder, "platform");
                        if (System.IO.Directory.Exists(platformPath))
                        {
                            Utils.DirSearch(platformPath, ref allSourceDocsAvaliable);
                        }
                    }
                    

                    if (ProtocolName.ToLower() == KINETIS_THREAD_1_0_0.ToLower())
                    {
                        appName = protocolPath.Replace(examplesPath + "\\", "");

                    } 
                    else if (ProtocolName.ToLower() == BEESTACK_DIR_5_0_0.ToLower())
                    {
                        appName = protocolPath.Replace(examplesPath + "\\", "");

                    }


                    Dictionary<String, String> mirroredFolers = GetMirrorList();

                    // found is true when the plain path, or the path with a device folder name
                    // from GetMirrorList swapped for its board name, contains appName, ignoring
                    // case; with an empty mirror list found stays false.
                    foreach (string file in allSourceDocsAvaliable)
                    {
                        Boolean found = false;
                        foreach(string key in mirroredFolers.Keys)
                        { 
                            if(file.ToLower().Replace(key.ToLower(), mirroredFolers[key].ToLower()).Contains(appName.ToLower()) 
                                || file.ToLower().Contains(appName.ToLower()))
                            {
                                found = true;
                                break;
                            }
                        }

                        String filePathMain = "";

                        String filePathConf = "";
                        String AppFolderName = "";
                        try
                        {
                           
                            // Names of folders around the file: AppFolderName is its own folder,
                            // filePathMain its fifth and filePathConf its sixth enclosing folder.
                            // For C:\sw\examples\thread\router\build\iar\x.ewp they are "iar",
                            // "examples" and "sw". Near a drive root GetParent returns null,
                            // reading FullName throws, the exception is logged and the names not
                            // yet set stay empty.
                            String filePath = file;
                            String filePath1 = Directory.GetParent(filePath).FullName;
                            String filePath2 = Directory.GetParent(filePath1).FullName;
                            AppFolderName = filePath1.Replace(filePath2 + "\\", "");

                            String filePath3 = Directory.GetParent(filePath2).FullName;
                            String filePath4 = Directory.GetParent(filePath3).FullName;
                            String filePath5 = Directory.GetParent(filePath4).FullName;
                            String filePath6 = Directory.GetParent(filePath5).FullName;
                            String filePath7 = Directory.GetParent(filePath6).FullName;

                            filePathMain = filePath5.Replace(filePath6 + "\\", "");
                            filePathConf = filePath6.Replace(filePath7 + "\\", "");
                        } catch(Exception ex)
                        {
                            String error2 = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                            Utils.AppendLog(error2);
                        }


                        if (File.Exists(file))
                        {

                            // A file is a candidate if its path contains \common\ or lies under
                            // the app folder, or, with extra files, contains \<appName>\ or
                            // \platform\. For KINETIS_THREAD_1_0_0 and BEESTACK it is also a
                            // candidate if the path contains appName, and for any kind if it was
                            // found through the mirror list. All tests ignore case.
                            if (file.ToLower().Contains("\\common\\".ToLower()) || file.ToLower().Contains(appBasePath.ToLower())
                                || (copyAditionalFiles == true && 
                                     (file.ToLower().Contains(("\\" +appName + "\\").ToLower()) || file.ToLower().Contains("\\platform\\".ToLower())))
                                || ((ProtocolName.ToLower() == KINETIS_THREAD_1_0_0.ToLower() && file.ToLower().Contains(appName.ToLower()))
                                    || ((ProtocolName.ToLower() == BEESTACK_DIR_5_0_0.ToLower() && file.ToLower().Contains(appName.ToLower())))
                                || found))
                            {
                                // Files whose fifth or sixth enclosing folder is examples, such as
                                // those in an app's build folders, are kept only for the KW kinds.
                                // Even then, the selected configuration's Conf must contain the
                                // file's folder name or the path must have \common\.
                                // KINETIS_THREAD_1_0_0 and BEESTACK never keep them. Example: Conf
                                // "frdmkw24_freertos" keeps a file in a folder named "frdmkw24".
                                if (filePathMain.ToLower() == "examples" || filePathConf.ToLower() == "examples")
                                {
                                    if (ProtocolName.ToLower() != KINETIS_THREAD_1_0_0.ToLower() 
                                        && ProtocolName.ToLower() != BEESTACK_DIR_5_0_0.ToLower()
                                        && asyncComboConfSelectedItem != null
                                        && (asyncComboConfSelectedItem.Conf.ToLower().Contains(AppFolderName.ToLower()) || file.ToLower().Contains("\\common\\".ToLower())))
                                    {
                                        sourceFilesBefore.Add(file);
                                    }
                                }
                                else if (ProtocolName.ToLower() == KW01_KSDK13_FWK513_PATH.ToLower() || ProtocolName.ToLower() == KW40Z_KSDK13_FWK513_PATH.ToLower())
                                {
                                    // For the KW kinds, any other candidate is kept unless its
                                    // path has \build\; for the remaining kinds, below, unless it
                                    // has \build\ or \iar\.
                                    if (file.ToLower().Contains("\\build\\".ToLower()))
                                    {                                        
                                        
                                    }
                                    else
                                    {
                                        sourceFilesBefore.Add(file);
                                    }
                                }
                                else
                                {
                                    if (file.ToLower().Contains("\\build\\".ToLower())
                                        || file.ToLower().Contains("\\iar\\".ToLower()))
                                    {
                                        
                                    } else
                                    {
                                        sourceFilesBefore.Add(file);                      
                                    }
                                }
                            }
                        } else { 
                            sourceFilesBefore.Add(file);
                            
                        }
                    }


                    // Each chosen path is mapped to the same relative place under
                    // confDestPathFolder by cutting the threadFolder prefix. Only real files are
                    // copied, but both lists always get an entry, so they stay paired by index.
                    foreach (string file in sourceFilesBefore)
                    {
                        String fileName = file.Replace(threadFolder + "\\", "");
                        String destLocalPath = System.IO.Path.Combine(confDestPathFolder, fileName);

                        if (File.Exists(file))
                        { 
                            Utils.CopyFile(file, destLocalPath, overrideFiles);
                        }
                        destFilesBefore.Add(destLocalPath);
                    }


                    error += Replace(treeNode, sourceEwpPath, destEwpPath, sourceFilesBefore, destFilesBefore);
                }
                return error;
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }
            return "";
        }


/*
    @in: projectTreeNode project tree that will be replaced
    @in: sourceEwpPath filepath of .ewp file with original source
    @in: destEwpPath filepath of .ewp file with destination data
    @in: threadFolder root source folder data according to selected path
    @in: confDestPathFolder root destination folder according to user input
    @in: appSource application name option selected
    @in: confSource option folder selected
    @in: overrideFiles parameter indicating to override or not existing files
    
    @return: empty string or error message
*/



        private String BeeStack_CopyAppFolder(TreeNodeEx treeNode, String sourceEwpPath, String destEwpPath, String threadFolder, String confDestPathFolder, String appSource, String confSource, Boolean overrideFiles)
        {
            // Copies app\zbpro\source\configure whole. From endpoints and zbpro_app it copies only
            // the entries whose name appears in appSource framed by underscores, then rewrites the
            // project tree for all copied files. If no endpoint matches, the whole endpoints
            // folder is copied instead; zbpro_app has no such fallback.
            try
            {
                string error = "";
                if (System.IO.Directory.Exists(threadFolder))
                {
                    List<string> sourceFilesBefore = new List<string>();
                    List<string> destFilesBefore = new List<string>();
            
                    //Conf offer copy    
                    String workingFolder = System.IO.Path.Combine(threadFolder, "app\\zbpro\\source\\configure\\");
                    String workingFolderDest = System.IO.Path.Combine(confDestPathFolder, "app\\zbpro\\source\\configure\\");

                    
                    

                    if (Directory.Exists(workingFolder))
                    {
                        Utils.CopyFolder(workingFolder, workingFolderDest, overrideFiles);

                        Utils.DirSearch(workingFolder, ref sourceFilesBefore, "");
                        Utils.DirSearch(workingFolderDest, ref destFilesBefore, "");
                    }

                    Boolean foundFolder = false;
                    //conf offer copy endpoint
                    foreach (string folder in Utils.DirSearch(System.IO.Path.Combine(threadFolder, "app\\zbpro\\source\\endpoints\\")))
                    {
                        // Example: an entry named "light" matches appSource "ha_light_bulb"
                        // because it contains "_light_", but not "light_bulb", which has no
                        // underscore before it.
                        String folderName = Path.GetFileNameWithoutExtension(folder);

                        if(appSource.ToLower().Contains("_" + folderName.ToLower() + "_"))
                        {
                            foundFolder = true;

                            workingFolder = System.IO.Path.Combine(threadFolder, "app\\zbpro\\source\\endpoints\\" + folderName + "\\");
                            workingFolderDest = System.IO.Path.Combine(confDestPathFolder, "app\\zbpro\\source\\endpoints\\" + folderName + "\\");
                            Utils.CopyFolder(workingFolder, workingFolderDest, overrideFiles);

                            Utils.DirSearch(workingFolder, ref sourceFilesBefore, "");
                            Utils.DirSearch(workingFolderDest, ref destFilesBefore, "");
                        }
                    }


                    if(foundFolder == false)
                    {
                        workingFolder = System.IO.Path.Combine(threadFolder, "app\\zbpro\\source\\endpoints\\");
                        workingFolderDest = System.IO.Path.Combine(confDestPathFolder, "app\\zbpro\\source\\endpoints\\");

                        Utils.CopyFolder(workingFolder, workingFolderDest, overrideFiles);

                        Utils.DirSearch(workingFolder, ref sourceFilesBefore, "");
                        Utils.DirSearch(workingFolderDest, ref destFilesBefore, "");
                    }
                 

                                       
                    foreach (string folder in Utils.DirSearch(System.IO.Path.Combine(threadFolder, "app\\zbpro\\source\\zbpro_app\\")))
                    {
                        String folderName = Path.GetFileNameWithoutExtension(folder);
                        if (appSource.ToLower().Contains("_" + folderName.ToLower() + "_"))
                        {
                            workingFolder = System.IO.Path.Combine(threadFolder, "app\\zbpro\\source\\zbpro_app\\" + folderName + "\\");
                            workingFolderDest = System.IO.Path.Combine(confDestPathFolder, "app\\zbpro\\source\\zbpro_app\\" + folderName + "\\");
                            Utils.CopyFolder(workingFolder, workingFolderDest, overrideFiles);

                            Utils.DirSearch(workingFolder, ref sourceFilesBefore, "");
                            Utils.DirSearch(workingFolderDest, ref destFilesBefore, "");
                        }

                    }


                    error += Replace(treeNode, sourceEwpPath, destEwpPath, sourceFilesBefore, destFilesBefore);
                }
                return error;
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }
            return "";
        }


        /*
    @in: projectTreeNode project tree that will be replaced
    @in: sourceEwpPath filepath of .ewp file with original source
    @in: destEwpPath filepath of .ewp file with destination data
    @in: threadFolder root source folder data according to selected path
    @in: confDestPathFolder root destination folder according to user input
    @in: appSource application name option selected
    @in: confSource option folder selected
    @in: overrideFiles parameter indicating to override or not existing files
    
    @return: empty string or error message
*/
        private String BeeStack_CopyZbProFolder(TreeNodeEx treeNode, String sourceEwpPath, String destEwpPath, String threadFolder, String confDestPathFolder, String appSource, String confSource, Boolean overrideFiles)
        {
            // Copies zbpro\base\interface whole into the destination and rewrites the project tree
            // for its files; a missing folder leaves both lists empty, so Replace changes nothing.
            try
            {
                string error = "";
                if (System.IO.Directory.Exists(threadFolder))
                {

                    List<string> sourceFilesBefore = new List<string>();
                    List<string> destFilesBefore = new List<string>();

                    //Copy interface
                    String workingFolder = System.IO.Path.Combine(threadFolder, "zbpro\\base\\interface\\");
                    String workingFolderDest = System.IO.Path.Combine(confDestPathFolder, "zbpro\\base\\interface\\");

                    if (Directory.Exists(workingFolder))
                    {
                        Utils.CopyFolder(workingFolder, workingFolderDest, overrideFiles);

                        Utils.DirSearch(workingFolder, ref sourceFilesBefore, "");
                        Utils.DirSearch(workingFolderDest, ref destFilesBefore, "");
                    }


                    error += Replace(treeNode, sourceEwpPath, destEwpPath, sourceFilesBefore, destFilesBefore);
                }
                
                return error;
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }
            return "";
        }

        
        /*
    @in: projectTreeNode project tree that will be replaced
    @in: sourceEwpPath filepath of .ewp file with original source
    @in: destEwpPath filepath of .ewp file with destination data
    @in: threadFolder root source folder data according to selected path
    @in: confDestPathFolder root destination folder according to user input
    @in: appSource application name option selected
    @in: confSource option folder selected
    @in: overrideFiles parameter indicating to override or not existing files
    
    @return: empty string or error message
*/
        private String Thread_CopyAppFolder(TreeNodeEx treeNode, String sourceEwpPath, String destEwpPath, String threadFolder, String confDestPathFolder, String appSource, String confSource, Boolean overrideFiles)
        {
            // Copies app\thread\common and app\thread\<appSource> whole, where appSource is the
            // selected app's text, and rewrites the project tree for all their files. Either
            // folder is skipped when it doesn't exist.
            try 
            { 
                string error = "";
                if(System.IO.Directory.Exists(threadFolder))
                { 
                        List<string> sourceFilesBefore = new List<string>();
                        List<string> destFilesBefore = new List<string>();

                        //Conf common offer copy
                        String workingFolder = System.IO.Path.Combine(threadFolder, "app\\thread\\common\\");
                        String workingFolderDest = System.IO.Path.Combine(confDestPathFolder, "app\\thread\\common\\");

                        if(Directory.Exists(workingFolder))
                        {
                            Utils.CopyFolder(workingFolder, workingFolderDest, overrideFiles);

                            Utils.DirSearch(workingFolder, ref sourceFilesBefore, "");
                            Utils.DirSearch(workingFolderDest, ref destFilesBefore, "");
                        }

                        //Conf offer copy
                        workingFolder = System.IO.Path.Combine(threadFolder, "app\\thread\\" + appSource + "\\");
                        workingFolderDest = System.IO.Path.Combine(confDestPathFolder, "app\\thread\\" + appSource + "\\");

                        if (Directory.Exists(workingFolder))
                        {
                            Utils.CopyFolder(workingFolder, workingFolderDest, overrideFiles);

                            Utils.DirSearch(workingFolder, ref sourceFilesBefore, "");
                            Utils.DirSearch(workingFolderDest, ref destFilesBefore, "");
                        }
                        error += Replace(treeNode, sourceEwpPath, destEwpPath, sourceFilesBefore, destFilesBefore);
                    }
                return error;
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }

            return "";

        }


        /*
    @in: projectTreeNode project tree that will be replaced
    @in: sourceEwpPath filepath of .ewp file with original source
    @in: destEwpPath filepath of .ewp file with destination data
    @in: threadFolder root source folder data according to selected path
    @in: confDestPathFolder root destination folder according to user input
    @in: appSource application name option selected
    @in: confSource option folder selected
    @in: overrideFiles parameter indicating to override or not existing files
    
    @return: empty string or error message
*/
        private String Generic_CopyFullEwpProject(TreeNodeEx treeNode, String sourceEwpPath, String destEwpPath, String threadFolder, String confDestPathFolder, String appSource, String confSource, Boolean overrideFiles)
        {
            // Copies every folder from GetFullFolderList whole and rewrites the project tree for
            // all copied files. For BEESTACK only, it then deletes parts of the copy: .a libraries
            // in zbpro\core\lib and ieee_802_15_4\Lib that the tree doesn't name,
            // framework\Bootloader, and endpoint and zbpro_app folders whose names don't appear in
            // appSource.
            try
            {
                string error = "";
                if (System.IO.Directory.Exists(threadFolder))
                {
                    List<string> sourceFilesBefore = new List<string>();
                    List<string> destFilesBefore = new List<string>();

                    List<string> safeToDeleteFiles = new List<string>();
                    List<string> safeToDeleteFolders = new List<string>();

                    Dictionary<String, String> fullFolderList = GetFullFolderList();

                    foreach(string sourceSubfolder in fullFolderList.Keys)
                    {
                        String workingFolder = System.IO.Path.Combine(threadFolder, sourceSubfolder);
                        String workingFolderDest = System.IO.Path.Combine(confDestPathFolder, fullFolderList[sourceSubfolder]);

                        if (Directory.Exists(workingFolder))
                        {
                            Utils.CopyFolder(workingFolder, workingFolderDest, overrideFiles);

                            Utils.DirSearch(workingFolder, ref sourceFilesBefore, "");
                            Utils.DirSearch(workingFolderDest, ref destFilesBefore, "");

                            if(sourceSubfolder.ToLower() == "zbpro")
                            {
                                if (ProtocolName.ToLower() == BEESTACK_DIR_5_0_0.ToLower())
                                {
                                    List<string> filesLib = new List<string>();
                                    Utils.DirSearch(workingFolderDest + "\\core\\lib", ref filesLib);
                                    foreach (string s in filesLib)
                                    {
                                        String filePath = Path.GetDirectoryName(s);
                                        String filename = Path.GetFileName(s);
                                        // The folder test keeps only files directly in
                                        // ...\zbpro\core\lib, not those in its subfolders; an .a
                                        // file stays when its name appears in the project tree.
                                        if (filePath.ToLower().EndsWith("\\zbpro\\core\\lib".ToLower())
                                             || filePath.ToLower().EndsWith("\\zbpro\\core\\lib\\".ToLower()))
                                        {
                                            if (filename.ToLower().EndsWith(".a".ToLower()))
                                            {
                                                if(!treeNode.ContainsValue(filename))
                                                { 
                                                    // Paths are stored lowercased; Windows file names
                                                    // ignore case, so the later deletion still finds
                                                    // them.
                                                    safeToDeleteFiles.Add(s.ToLower());
                                                }
                                                else
                                                {

                                                }
                                            }
                                        }
                                    }
                                } else
                                {

                                }
                            } else
                            if (sourceSubfolder.ToLower() == "app")
                            {
                                if (ProtocolName.ToLower() == BEESTACK_DIR_5_0_0.ToLower())
                                {
                                    List<string> safeToDeleteFolderEndpoints = new List<string>();

                                    int count = 0;
                                    int count2 = 0;

                                    String srcPath = workingFolderDest + "\\zbpro\\source\\endpoints";
                                    // A missing endpoints folder makes GetDirectories throw; the
                                    // catch then returns an empty string without running Replace
                                    // or any deletion.
                                    foreach (string s in Directory.GetDirectories(srcPath))
                                    {
                                        count2++;
                                        String filePath = Path.GetDirectoryName(s);
                                        String folderName = Path.GetFileName(s);
                                        if (filePath.ToLower().EndsWith("\\app\\zbpro\\source\\endpoints".ToLower())
                                             || filePath.ToLower().EndsWith("\\app\\zbpro\\source\\endpoints\\".ToLower()))
                                        {
                                            // A plain substring test: folder "light" stays for
                                            // appSource "ha_lighting", since that contains
                                            // "light".
                                            if (!appSource.ToLower().Contains(folderName.ToLower()))
                                            {
                                                safeToDeleteFolderEndpoints.Add(s.ToLower());
                                                count++;
                                            }
                                            else
                                            {

                                            }
                                        }
                                    }

                                    // Unneeded endpoints are deleted only if at least one endpoint
                                    // stays. When none of them appears in appSource, count equals
                                    // count2 and all are kept.
                                    if(count != count2)
                                    { 
                                        safeToDeleteFolders.AddRange(safeToDeleteFolderEndpoints);
                                    }

                                    srcPath = workingFolderDest + "\\zbpro\\source\\zbpro_app";
                                    foreach (string s in Directory.GetDirectories(srcPath))
                                    {
                                        String filePath = Path.GetDirectoryName(s);
                                        String folderName = Path.GetFileName(s);
                                        if (filePath.ToLower().EndsWith("\\app\\zbpro\\source\\zbpro_app".ToLower())
                                             || filePath.ToLower().EndsWith("\\app\\zbpro\\source\\endpoints\\".ToLower()))
                                        {
                                            // zbpro_app folders whose names don't appear in
                                            // appSource are marked even when none stays.
                                            if (!appSource.ToLower().Contains(folderName.ToLower()))
                                            {
                                                safeToDeleteFolders.Add(s.ToLower());
                                            }
                                            else
                                            {

                                            }
                                        }
                                    }
                                }
                                else
                                {

                                }
                            } else
                            if (sourceSubfolder.ToLower() == "framework")
                            {
                                if (ProtocolName.ToLower() == BEESTACK_DIR_5_0_0.ToLower())
                                {
                                    // For BEESTACK the copied framework\Bootloader folder is
                                    // always marked for removal.
                                    safeToDeleteFolders.Add(workingFolderDest + "\\Bootloader");
                                }
                                else
                                {

                                }
                            }
                            else if (sourceSubfolder.ToLower() == "ieee_802_15_4")
                            {
                                if (ProtocolName.ToLower() == BEESTACK_DIR_5_0_0.ToLower())
                                {
                                    // Same rule as for zbpro\core\lib: .a files directly in
                                    // ieee_802_15_4\Lib that the project tree doesn't name are
                                    // marked for deletion.
                                    List<string> filesLib = new List<string>();
                                    Utils.DirSearch(workingFolderDest + "\\Lib", ref filesLib);
                                    foreach (string s in filesLib)
                                    {
                                        String filePath = Path.GetDirectoryName(s);
                                        String filename = Path.GetFileName(s);
                                        if (filePath.ToLower().EndsWith("\\ieee_802_15_4\\Lib".ToLower())
                                             || filePath.ToLower().EndsWith("\\ieee_802_15_4\\Lib\\".ToLower()))
                                        {
                                            if (filename.ToLower().EndsWith(".a".ToLower()))
                                            {
                                                if (!treeNode.ContainsValue(filename))
                                                {
                                                    safeToDeleteFiles.Add(s.ToLower());
                                                }
                                                else
                                                {

                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {

                                }
                            }
                            
                            else
                            {

                            }

                        }
                                        
                    }

                    // Replace runs before the deletions, pairing every copied file whether it is
                    // kept or not; only then are the marked files and folders removed.
                    error += Replace(treeNode, sourceEwpPath, destEwpPath, sourceFilesBefore, destFilesBefore);
                    Utils.DeleteFiles(safeToDeleteFiles);
                    Utils.DeleteFolders(safeToDeleteFolders);
                }
                return error;
            }
            catch (Exception ex)
            {
                String error = Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                Utils.AppendLog(error);
            }
            return "";
        }
    }
}
