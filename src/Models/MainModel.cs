using CustomBA.FeedContent;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;

namespace CustomBA.Models
{
    /// <summary>
    /// The wizard's state: the products and choices, the pages in the order a user meets them,
    /// and the engine's answers. Engine events arrive on the engine's thread; whatever moves the
    /// pages runs on the dispatcher.
    /// </summary>
    public class MainModel : BAModel, INotifyPropertyChanged
    {
        public enum InstallState { Initialising, Ready, Planning, Planned, Applying, FilesInUse, Finished }

        // HRESULTs of ERROR_INSTALL_USEREXIT and ERROR_FAIL_NOACTION_REBOOT.
        const int HRESULT_USEREXIT = unchecked((int)0x80070642);
        const int HRESULT_PENDING_REBOOT = unchecked((int)0x8007015E);

        readonly List<PageModel> pages = new List<PageModel>();
        readonly FilesInUseModel filesInUse;
        readonly ProgressModel progress;
        readonly FinishedModel finished;
        readonly ManualResetEvent filesInUseAnswered = new ManualResetEvent(false);
        readonly List<KeyValuePair<Version, string>> updateCandidates = new List<KeyValuePair<Version, string>>();
        readonly LTHttp http;
        Dictionary<string, Version> packageVersions;
        RestartManager restartManager;

        // The callbacks handed to lthttp.dll as function pointers, kept alive here; each site id
        // callback until its own answer has run.
        readonly HashSet<LTHttp.IsValidSiteCallback> siteIDCallbacks = new HashSet<LTHttp.IsValidSiteCallback>();
        LTHttp.PostTelemetryCallback telemetryCallback;
        SiteIDResult siteIDResult;

        InstallState m_state = InstallState.Initialising;
        volatile bool refreshQueued;
        bool planned, applyAfterPlan, applyStarted, cancelled, rebootRequired, finishing, autoNextQueued;

        public MainModel(CustomBootstrapperApp ba)
            : base(ba)
        {
            foreach (Enums.Products id in Enum.GetValues(typeof(Enums.Products)))
            {
                Products[id] = CreateProduct(id);
            }
            VisibleProducts = new CollectionViewSource { Source = Products };
            VisibleProducts.Filter += (s, e) => e.Accepted = ((KeyValuePair<Enums.Products, Product>)e.Item).Value.IsVisible();

            var extensions = Enum.GetValues(typeof(Enums.Extensions)).Cast<Enums.Extensions>().OrderBy(id => id.ToOrder());
            CentralExtensions = extensions.Select(id => new Extension(this, id, "central")).ToList();
            ClientExtensions = extensions.Select(id => new Extension(this, id, "client")).ToList();
            ValidClientExtensions = new CollectionViewSource { Source = ClientExtensions };
            ValidClientExtensions.Filter += (s, e) => e.Accepted = IsValidClientExtension(((Extension)e.Item).ID);

            foreach (Enums.ClinicalSystems id in Enum.GetValues(typeof(Enums.ClinicalSystems)))
            {
                ClinicalSystems[id] = new ClinicalSystem(id);
            }
            PrinterDefaults.Init();
            IniSearchPath = new IniSearchPath(this);

            pages.Add(new IntroModel(this));
            pages.Add(new SiteIDModel(this));
            pages.Add(new ProductsModel(this));
            pages.Add(new LTClientLTDATADirModel(this));
            pages.Add(new LTDATADirModel(this));
            pages.Add(new IniSearchPathModel(this));
            pages.Add(new CentralOptionsModel(this));
            pages.Add(new CentralExtensionsModel(this));
            pages.Add(new ClinicalSystemsModel(this));
            pages.Add(new PrinterDefaultsModel(this));
            pages.Add(new LTClientDirModel(this));
            pages.Add(new ClientOptionsModel(this));
            pages.Add(new ClientExtensionsModel(this));
            pages.AddRange(ClientExtensions.Where(e => e.ID.ToPrinterName() != "").Select(e => new VirtualPrinterModel(this, e)));
            pages.Add(new EditorInstallDirModel(this));
            pages.Add(new EmisProxyModel(this));
            pages.Add(new SummaryModel(this));
            pages.Add(progress = new ProgressModel(this));
            pages.Add(finished = new FinishedModel(this));
            filesInUse = new FilesInUseModel(this);
            foreach (var page in pages.Concat(new PageModel[] { filesInUse }))
            {
                page.PropertyChanged += (s, e) => RefreshCommands();
            }

            nextCommand = new RelayCommand(GoNext, CanGoNext);
            backCommand = new RelayCommand(GoBack, CanGoBack);
            cancelCommand = new RelayCommand(Cancel, () => State != InstallState.Finished && !cancelled);

            http = new LTHttp(this);

            ba.DetectRelatedBundle += OnDetectRelatedBundle;
            ba.DetectUpdate += OnDetectUpdate;
            ba.DetectPackageComplete += OnDetectPackageComplete;
            ba.DetectRelatedMsiPackage += OnDetectRelatedMsiPackage;
            ba.DetectMsiFeature += OnDetectMsiFeature;
            ba.DetectComplete += OnDetectComplete;
            ba.PlanPackageBegin += OnPlanPackageBegin;
            ba.PlanComplete += OnPlanComplete;
            ba.ExecutePackageBegin += OnExecutePackageBegin;
            ba.ExecutePackageComplete += OnExecutePackageComplete;
            ba.ExecuteProgress += (s, e) => CancelIfRequested(e);
            ba.Progress += OnProgress;
            ba.ExecuteMsiMessage += OnExecuteMsiMessage;
            ba.Error += OnError;
            ba.ExecuteFilesInUse += OnExecuteFilesInUse;
            ba.ApplyComplete += OnApplyComplete;
        }

        Product CreateProduct(Enums.Products id)
        {
            switch (id)
            {
                case Enums.Products.core: return new ProductCore(this, id);
                case Enums.Products.flexatrace: return new ProductFlexaTrace(this, id);
                case Enums.Products.redmon64: return new ProductRedmon64(this, id);
                case Enums.Products.emis_proxy: return new ProductEmisProxy(this, id);
                case Enums.Products.editor: return new ProductEditor(this, id);
                case Enums.Products.manager: return new ProductManager(this, id);
                default: return new Product(this, id);
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            RefreshCommands();
        }

        #endregion

        /// <summary>
        /// Without arguments the text is logged as it is, so braces in it need no escaping.
        /// </summary>
        public void LogMessage(string format, params object[] args)
        {
            base.LogMessage(args.Length == 0 ? format : String.Format(format, args));
        }

        #region Products, choices and settings

        public Dictionary<Enums.Products, Product> Products { get; } = new Dictionary<Enums.Products, Product>();

        public CollectionViewSource VisibleProducts { get; private set; }

        /// <summary>
        /// Package ids are the Enums.Products member names.
        /// </summary>
        public bool TryGetProduct(string packageId, out Product product)
        {
            try
            {
                product = Products[Enums.StringToProduct(packageId)];
                return true;
            }
            catch (Exception)
            {
                product = null;
                return false;
            }
        }

        public List<Extension> CentralExtensions { get; private set; }

        public List<Extension> ClientExtensions { get; private set; }

        public CollectionViewSource ValidClientExtensions { get; private set; }

        /// <summary>
        /// A client extension is offered when central offers it: the central list holds this
        /// run's central choice, or what the installation records when central is not chosen.
        /// </summary>
        public bool IsValidClientExtension(Enums.Extensions id)
        {
            return CentralExtensions.First(e => e.ID == id).Checked;
        }

        /// <summary>
        /// True when a checked extension of a product to be installed needs the feature.
        /// </summary>
        public bool RequiresFeature(Enums.Features feature)
        {
            return (Products[Enums.Products.client].ToBeInstalled() && ClientExtensions.Any(e => e.Checked && IsValidClientExtension(e.ID) && (e.Requires & feature) == feature))
                || (Products[Enums.Products.central].ToBeInstalled() && CentralExtensions.Any(e => e.Checked && (e.Requires & feature) == feature));
        }

        public Dictionary<Enums.ClinicalSystems, ClinicalSystem> ClinicalSystems { get; } = new Dictionary<Enums.ClinicalSystems, ClinicalSystem>();

        public bool IsVisionOnly()
        {
            var chosen = ClinicalSystems.Values.Where(c => c.Checked).ToList();
            return chosen.Count == 1 && chosen[0].ID == Enums.ClinicalSystems.vision;
        }

        public PrinterDefaults PrinterDefaults { get; } = new PrinterDefaults();

        public IniSearchPath IniSearchPath { get; private set; }

        string m_ltClientDir = "";
        public string LTClientDir
        {
            get { return m_ltClientDir; }
            set { m_ltClientDir = value; NotifyPropertyChanged("LTClientDir"); }
        }

        string m_editorDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Velrevia", "BriralixONE Designer");
        public string EditorDir
        {
            get { return m_editorDir; }
            set { m_editorDir = value; NotifyPropertyChanged("EditorDir"); }
        }

        string m_emisProxyDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Northwind Labs", "QTEmisProxy");
        public string EmisProxyDir
        {
            get { return m_emisProxyDir; }
            set { m_emisProxyDir = value; NotifyPropertyChanged("EmisProxyDir"); }
        }

        string m_ltdataDir = "";
        public string LTDATADir
        {
            get { return m_ltdataDir; }
            set { m_ltdataDir = value; NotifyPropertyChanged("LTDATADir"); }
        }

        EnumCreateNewLTDATA m_createNewLTDATAMode = EnumCreateNewLTDATA.unknown;
        public EnumCreateNewLTDATA CreateNewLTDATAMode
        {
            get { return m_createNewLTDATAMode; }
            set { m_createNewLTDATAMode = value; NotifyPropertyChanged("CreateNewLTDATAMode"); }
        }

        /// <summary>
        /// A new LTDATA is created inside the chosen folder.
        /// </summary>
        public bool AddingLTDATA()
        {
            return InstallMode == EnumInstallMode.add_ltdata || CreateNewLTDATAMode == EnumCreateNewLTDATA.create;
        }

        public string LTDATADirForInstall
        {
            get { return (AddingLTDATA() && !String.IsNullOrWhiteSpace(LTDATADir)) ? Path.Combine(LTDATADir, "LTDATA") : LTDATADir; }
        }

        /// <summary>
        /// The installer runs from LTDATA\install of an existing LTDATA.
        /// </summary>
        public bool UnderLTDATA { get; private set; }

        string m_siteID = "";
        public string SiteID
        {
            get { return m_siteID; }
            set
            {
                m_siteID = value;
                NotifyPropertyChanged("SiteID");
                if (CurrentPage is SiteIDModel) CheckSiteID();
            }
        }

        string m_clientID = "";
        public string ClientID
        {
            get { return m_clientID; }
            set { m_clientID = value; NotifyPropertyChanged("ClientID"); }
        }

        string m_centralID = "";
        public string CentralID
        {
            get { return m_centralID; }
            set { m_centralID = value; NotifyPropertyChanged("CentralID"); }
        }

        static bool IsRooted(string path)
        {
            try
            {
                return !String.IsNullOrWhiteSpace(path) && Path.IsPathRooted(path);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        public bool IsPropertyValid(string propertyName)
        {
            switch (propertyName)
            {
                case "SiteID":
                    return siteIDResult != null && siteIDResult.Result == SiteIDResult.SiteIDResultEnum.valid;
                case "LTDATADir":
                    if (AddingLTDATA())
                        return IsRooted(LTDATADir) && Directory.Exists(LTDATADir);
                    return IsRooted(LTDATADir) && File.Exists(Path.Combine(LTDATADir, BriraLix.LT_INIFILE));
                case "EmisProxyDir":
                    return IsRooted(EmisProxyDir);
                case "IniSearchPath.Path":
                    return IniSearchPath.Option != IniSearchPathOptions.custom || IsRooted(IniSearchPath.BaseExpandedPath);
            }
            return true;
        }

        #endregion

        #region Run settings

        public EnumInstallMode InstallMode { get; private set; } = EnumInstallMode.unknown;

        public Display Display
        {
            get { return Command.Display; }
        }

        public bool AutoUpgrade { get; private set; }

        public bool InUnitTest
        {
            get { return BootstrapperApplication == null; }
        }

        public List<RelatedBundle> RelatedBundles { get; } = new List<RelatedBundle>();

        public bool IsUpgrade()
        {
            return RelatedBundles.Any(b => b.Operation == RelatedOperation.MajorUpgrade);
        }

        public Version MyVersion
        {
            get { return Version; }
        }

        public string ProductCode { get; private set; } = "";

        /// <summary>
        /// The path of the bundle as it was started.
        /// </summary>
        public string Exe { get; private set; } = "";

        public string BuildConfiguration
        {
#if DEBUG
            get { return "Debug"; }
#else
            get { return "Release"; }
#endif
        }

        public string SelectedProductsToID
        {
            get { return String.Join(",", Products.Values.Where(p => p.ToBeInstalled()).Select(p => p.ID)); }
        }

        public void SetBurnVar(string name, string value)
        {
            LogMessage("SetBurnVar {0} = \"{1}\"", name, value);
            if (!InUnitTest)
            {
                BootstrapperApplication.Engine.StringVariables[name] = value ?? "";
            }
        }

        string StringVariable(string name)
        {
            var variables = BootstrapperApplication.Engine.StringVariables;
            return variables.Contains(name) ? variables[name] : "";
        }

        #endregion

        #region Results

        public Enums.BurnResult FinalResult { get; private set; } = Enums.BurnResult.NotExecuted;

        public int ApplyStatus { get; private set; }

        public List<string> BurnErrors { get; } = new List<string>();

        public List<string> BurnWarnings { get; } = new List<string>();

        string m_progressText = "";
        public string ProgressText
        {
            get { return m_progressText; }
            private set { m_progressText = value; NotifyPropertyChanged("ProgressText"); }
        }

        int m_progressInt;
        public int ProgressInt
        {
            get { return m_progressInt; }
            private set { m_progressInt = value; NotifyPropertyChanged("ProgressInt"); }
        }

        string m_summaryText = "";
        public string SummaryText
        {
            get { return m_summaryText; }
            private set { m_summaryText = value; NotifyPropertyChanged("SummaryText"); }
        }

        UpdateAvailableModel m_updateAvailable;
        public UpdateAvailableModel UpdateAvailable
        {
            get { return m_updateAvailable; }
            private set { m_updateAvailable = value; NotifyPropertyChanged("UpdateAvailable"); }
        }

        #endregion

        #region Pages and state

        public PageModel CurrentPage { get; private set; }

        public string Title
        {
            get { return CurrentPage == null ? "" : CurrentPage.GetTitle(); }
        }

        RelayCommand nextCommand, backCommand, cancelCommand;
        public ICommand NextCommand { get { return nextCommand; } }
        public ICommand BackCommand { get { return backCommand; } }
        public ICommand CancelCommand { get { return cancelCommand; } }

        /// <summary>
        /// Pages push their state here on activation: Planning plans, and Applying applies,
        /// planning first where the summary was skipped.
        /// </summary>
        public InstallState State
        {
            get { return m_state; }
            set
            {
                if (value == m_state) return;
                m_state = value;
                NotifyPropertyChanged("State");
                if (value == InstallState.Planning)
                {
                    Plan();
                }
                else if (value == InstallState.Applying && !applyStarted)
                {
                    applyStarted = true;
                    if (planned)
                    {
                        ApplyAction();
                    }
                    else
                    {
                        applyAfterPlan = true;
                        Plan();
                    }
                }
            }
        }

        void Plan()
        {
            planned = false;
            switch (InstallMode)
            {
                case EnumInstallMode.uninstall:
                    PlanAction(LaunchAction.Uninstall);
                    break;
                case EnumInstallMode.repair:
                    PlanAction(LaunchAction.Repair);
                    break;
                default:
                    PlanAction(LaunchAction.Install);
                    break;
            }
        }

        void MoveTo(PageModel page)
        {
            if (CurrentPage != null)
            {
                CurrentPage.OnActivate(false);
            }
            CurrentPage = page;
            NotifyPropertyChanged("CurrentPage");
            NotifyPropertyChanged("Title");
            page.OnActivate(true);
        }

        PageModel VisiblePage(int index, int step)
        {
            for (; index >= 0 && index < pages.Count; index += step)
            {
                if (pages[index].IsVisible()) return pages[index];
            }
            return null;
        }

        bool CanGoNext()
        {
            return CurrentPage != null && !finishing && CurrentPage.CanGoNext() && !CurrentPage.HasErrors();
        }

        void GoNext()
        {
            if (!CanGoNext()) return;

            if (CurrentPage == filesInUse)
            {
                MoveTo(progress);
                filesInUseAnswered.Set();
            }
            else if (CurrentPage == finished)
            {
                Finish();
            }
            else
            {
                var next = VisiblePage(pages.IndexOf(CurrentPage) + 1, 1);
                if (next != null) MoveTo(next);
            }
        }

        bool CanGoBack()
        {
            return CurrentPage != null && !finishing && CurrentPage.CanGoBack() && VisiblePage(pages.IndexOf(CurrentPage) - 1, -1) != null;
        }

        void GoBack()
        {
            if (CanGoBack()) MoveTo(VisiblePage(pages.IndexOf(CurrentPage) - 1, -1));
        }

        /// <summary>
        /// While applying, the engine's next answers are Cancel; before that the run ends.
        /// </summary>
        void Cancel()
        {
            if (applyStarted)
            {
                cancelled = true;
                if (CurrentPage == filesInUse)
                {
                    MoveTo(progress);
                    filesInUseAnswered.Set();
                }
                RefreshCommands();
            }
            else
            {
                FinalResult = Enums.BurnResult.UserExit;
                Finish();
            }
        }

        /// <summary>
        /// The window is closing: returns false while an apply runs, which is cancelled instead.
        /// </summary>
        public bool Close()
        {
            if (State == InstallState.Finished || finishing)
            {
                Finish();
                return true;
            }
            Cancel();
            return !applyStarted;
        }

        void Finish()
        {
            if (finishing) return;
            finishing = true;
            Dispatcher.InvokeShutdown();
        }

        void ShowResult()
        {
            if (finished.IsVisible())
                MoveTo(finished);
            else
                Finish();
        }

        void RefreshCommands()
        {
            if (nextCommand == null) return;
            if (!Dispatcher.CheckAccess())
            {
                // Changes from the engine's thread share one pending refresh.
                if (!refreshQueued)
                {
                    refreshQueued = true;
                    Dispatcher.BeginInvoke(new Action(RefreshCommands));
                }
                return;
            }
            refreshQueued = false;
            nextCommand.RaiseCanExecuteChanged();
            backCommand.RaiseCanExecuteChanged();
            cancelCommand.RaiseCanExecuteChanged();

            if (Display != Display.Full && !autoNextQueued)
            {
                autoNextQueued = true;
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(AutoNext));
            }
        }

        /// <summary>
        /// Without a full display nobody presses Next, so the model does whenever the page allows
        /// it. A page that never allows it, once nothing is pending, ends the run NotExecuted.
        /// </summary>
        void AutoNext()
        {
            autoNextQueued = false;
            if (CurrentPage == null || finishing) return;

            if (CanGoNext())
            {
                GoNext();
            }
            else if (State != InstallState.Planning && State != InstallState.Applying && !(CurrentPage is SiteIDModel && siteIDResult == null))
            {
                finished.NotExecutedMessage = String.Format("The installer did not run because the \"{0}\" page could not be completed.", CurrentPage.GetTitle());
                FinalResult = Enums.BurnResult.NotExecuted;
                ShowResult();
            }
        }

        /// <summary>
        /// Asks whether the site id has maintenance; the page stays Initialising until the
        /// answer, which may come at once or later from lthttp.dll's thread.
        /// </summary>
        public void CheckSiteID()
        {
            string siteID = SiteID;
            siteIDResult = null;
            State = InstallState.Initialising;
            LTHttp.IsValidSiteCallback callback = null;
            callback = result => Dispatcher.BeginInvoke(new Action(() =>
            {
                siteIDCallbacks.Remove(callback);
                if (siteID != SiteID) return;
                LogMessage("Site id \"{0}\" is {1} {2}", siteID, result.Result, result.Error);
                siteIDResult = result;
                State = InstallState.Ready;
            }));
            siteIDCallbacks.Add(callback);
            http.IsValidSiteID(siteID, callback);
        }

        #endregion

        #region Engine events

        void CancelIfRequested(ResultEventArgs e)
        {
            if (cancelled) e.Result = Result.Cancel;
        }

        void OnDetectRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
        {
            RelatedBundles.Add(new RelatedBundle(this, e.ProductCode, e.Version, e.Operation));
        }

        /// <summary>
        /// The engine reports the feed before it detects the packages, so the entries are matched
        /// once detection is complete.
        /// </summary>
        void OnDetectUpdate(object sender, DetectUpdateEventArgs e)
        {
            updateCandidates.Add(new KeyValuePair<Version, string>(e.Version, e.Content));
        }

        void OnDetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            Product product;
            if (!TryGetProduct(e.PackageId, out product)) return;
            product.PackageState = e.State;
            Version version;
            if (e.State == PackageState.Present && PackageVersions.TryGetValue(e.PackageId, out version)) product.InstalledVersion = version;
        }

        /// <summary>
        /// Each package's own version, read once from the BootstrapperApplicationData.xml that
        /// Burn places beside the BA; a missing file or version leaves it unknown.
        /// </summary>
        Dictionary<string, Version> PackageVersions
        {
            get
            {
                if (packageVersions != null) return packageVersions;
                packageVersions = new Dictionary<string, Version>();
                var file = Path.Combine(Path.GetDirectoryName(typeof(MainModel).Assembly.Location), "BootstrapperApplicationData.xml");
                if (!File.Exists(file)) return packageVersions;
                XNamespace ns = "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData";
                foreach (var package in XDocument.Load(file).Root.Elements(ns + "WixPackageProperties"))
                {
                    Version version;
                    if (Version.TryParse((string)package.Attribute("Version"), out version)) packageVersions[(string)package.Attribute("Package") ?? ""] = version;
                }
                return packageVersions;
            }
        }

        void OnDetectRelatedMsiPackage(object sender, DetectRelatedMsiPackageEventArgs e)
        {
            Product product;
            if (TryGetProduct(e.PackageId, out product)) product.InstalledVersion = e.Version;
        }

        void OnDetectMsiFeature(object sender, DetectMsiFeatureEventArgs e)
        {
            Product product;
            if (e.State == FeatureState.Local && TryGetProduct(e.PackageId, out product)) product.InstalledFeatures.Add(e.FeatureId);
        }

        void OnDetectComplete(object sender, DetectCompleteEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (!Hresult.Succeeded(e.Status))
                {
                    ApplyStatus = e.Status;
                    FinalResult = Enums.BurnResult.Failure;
                    ShowResult();
                    return;
                }

                ReadInstallMode();
                ReadStartingValues();
                var local = new Content(this);
                foreach (var candidate in updateCandidates)
                {
                    if (local.MatchesJSON(candidate.Value))
                    {
                        UpdateAvailable = new UpdateAvailableModel(this, candidate.Key, Content.CreateFeedContentFromJSON(candidate.Value).Message);
                        break;
                    }
                }
                State = InstallState.Ready;
                MoveTo(VisiblePage(0, 1));
            }));
        }

        /// <summary>
        /// -mode:NAME names the mode; else it follows the engine's action.
        /// </summary>
        void ReadInstallMode()
        {
            var mode = EnumInstallMode.unknown;
            foreach (var arg in Command.GetCommandLineArgs())
            {
                if (arg.StartsWith("-mode:", StringComparison.OrdinalIgnoreCase))
                    Enum.TryParse(arg.Substring("-mode:".Length), true, out mode);
                else if (arg.Equals("-autoupgrade", StringComparison.OrdinalIgnoreCase))
                    AutoUpgrade = true;
            }

            if (mode == EnumInstallMode.unknown)
            {
                switch (Command.Action)
                {
                    case LaunchAction.Install:
                        mode = IsUpgrade() ? EnumInstallMode.upgrade : EnumInstallMode.install;
                        break;
                    case LaunchAction.Repair:
                        mode = EnumInstallMode.repair;
                        break;
                    case LaunchAction.Uninstall:
                        mode = EnumInstallMode.uninstall;
                        break;
                }
            }
            InstallMode = mode;
            LogMessage("Install mode {0}, auto upgrade {1}", InstallMode, AutoUpgrade);
        }

        static void CheckRecorded(IEnumerable<Extension> extensions, string recorded)
        {
            var ids = recorded.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
            foreach (var extension in extensions)
            {
                extension.Checked = ids.Contains(extension.ID.ToString());
            }
        }

        void ReadStartingValues()
        {
            Exe = StringVariable("WixBundleOriginalSource");
            ProductCode = StringVariable("WixBundleProviderKey");

            // Run from LTDATA\install, the LTDATA is the installer's own.
            var installerLTDATA = String.IsNullOrEmpty(Exe) ? null : Path.GetDirectoryName(Path.GetDirectoryName(Exe));
            UnderLTDATA = !String.IsNullOrEmpty(installerLTDATA) && File.Exists(Path.Combine(installerLTDATA, BriraLix.LT_INIFILE));

            var clientDir = BriraLix.GetClientInstallDir();
            LTClientDir = String.IsNullOrWhiteSpace(clientDir) ? @"C:\BriraLix" : clientDir;

            if (UnderLTDATA)
            {
                LTDATADir = installerLTDATA;
            }
            else
            {
                if (!String.IsNullOrWhiteSpace(clientDir))
                    LTDATADir = new IniFile(Path.Combine(clientDir, BriraLix.LT_INIFILE)).Read(BriraLix.INI_SECTION_BRIRALIX, BriraLix.INI_DBLOCATION);
                if (String.IsNullOrWhiteSpace(LTDATADir))
                    LTDATADir = FlexaTrace.GetCentralDir();
            }

            IniFile ltdataIni = IsRooted(LTDATADir) ? new IniFile(Path.Combine(LTDATADir, BriraLix.LT_INIFILE)) : null;
            try
            {
                if (ltdataIni != null && ltdataIni.KeyExists("Install", BriraLix.REG_INISEARCHPATH))
                    IniSearchPath.Read(ltdataIni);
                else
                    IniSearchPath.ReadFromRegistry();
            }
            catch (Exception ex)
            {
                LogMessage("The recorded INI search path is not valid : {0}", ex.Message);
            }

            if (ltdataIni != null)
            {
                SiteID = ltdataIni.Read(BriraLix.INI_SECTION_BRIRALIX, BriraLix.INI_SITEID);
                var centralExtensions = ltdataIni.Read(BriraLix.INI_SECTION_BRIRALIX, BriraLix.REG_EXTENSIONS);
                if (centralExtensions != "") CheckRecorded(CentralExtensions, centralExtensions);
            }

            string clientExtensions;
            if (BriraLix.TryGetExtensions(out clientExtensions))
                CheckRecorded(ClientExtensions, clientExtensions);

            foreach (var product in Products.Values)
            {
                product.Checked = product.IsInstalled() || (InstallMode == EnumInstallMode.add_ltdata && product.ID == Enums.Products.central);
            }
        }

        void OnPlanPackageBegin(object sender, PlanPackageBeginEventArgs e)
        {
            Product product;
            if (TryGetProduct(e.PackageId, out product))
            {
                e.State = product.GetRequestState();
                LogMessage("Plan {0} : {1}", e.PackageId, e.State);
            }
        }

        void OnPlanComplete(object sender, PlanCompleteEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (!Hresult.Succeeded(e.Status))
                {
                    ApplyStatus = e.Status;
                    FinalResult = Enums.BurnResult.Failure;
                    ShowResult();
                    return;
                }

                planned = true;
                var sb = new StringBuilder();
                foreach (var product in Products.Values)
                {
                    product.GetSummary(sb);
                }
                if (Products[Enums.Products.central].ToBeInstalled())
                {
                    PrinterDefaults.GetSummary(sb);
                }
                if (UpdateAvailable != null)
                {
                    sb.AppendLine(UpdateAvailable.UpdateText);
                }
                SummaryText = sb.ToString();

                if (applyAfterPlan)
                    ApplyAction();
                else
                    State = InstallState.Planned;
            }));
        }

        void OnExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            CancelIfRequested(e);
            Product product;
            if (TryGetProduct(e.PackageId, out product))
            {
                ProgressText = String.Format("{0} {1}", InstallMode == EnumInstallMode.uninstall ? "Uninstalling" : "Installing", product.Name);
                product.ExecutePackageBegin();
            }
        }

        void OnExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
        {
            Product product;
            if (TryGetProduct(e.PackageId, out product))
            {
                product.ExecutePackageComplete();
                ProgressText = String.Format("{0} done", product.Name);
            }
        }

        void OnProgress(object sender, ProgressEventArgs e)
        {
            ProgressInt = e.OverallPercentage;
            CancelIfRequested(e);
        }

        void OnExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
            if (e.MessageType == InstallMessage.Warning)
            {
                lock (BurnWarnings) BurnWarnings.Add(e.Message);
            }
            CancelIfRequested(e);
        }

        void OnError(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs e)
        {
            LogMessage("Error {0} in package {1} : {2}", e.ErrorCode, e.PackageId, e.ErrorMessage);
            lock (BurnErrors) BurnErrors.Add(e.ErrorMessage);
            CancelIfRequested(e);
        }

        /// <summary>
        /// Shows the files in use and waits for the answer. Where the applications may close,
        /// the restart manager shuts them down and the engine retries.
        /// </summary>
        void OnExecuteFilesInUse(object sender, ExecuteFilesInUseEventArgs e)
        {
            if (!cancelled)
            {
                filesInUseAnswered.Reset();
                Dispatcher.Invoke(new Action(() =>
                {
                    filesInUse.SetItems(e.Files);
                    filesInUse.Result = Result.Ok;
                    MoveTo(filesInUse);
                }));
                filesInUseAnswered.WaitOne();
            }

            var result = cancelled ? Result.Cancel : filesInUse.Result;
            if (result == Result.Ok)
            {
                if (restartManager == null) restartManager = new RestartManager(this);
                restartManager.Register(e.Files);
                bool reboot;
                restartManager.Shutdown(out reboot);
                rebootRequired |= reboot;
                result = Result.Retry;
            }
            e.Result = result;
        }

        void OnApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                ApplyStatus = e.Status;
                if (cancelled || e.Status == HRESULT_USEREXIT)
                    FinalResult = Enums.BurnResult.UserExit;
                else if (e.Status == HRESULT_PENDING_REBOOT)
                    FinalResult = Enums.BurnResult.ErrorFailNoActionReboot;
                else if (!Hresult.Succeeded(e.Status))
                    FinalResult = Enums.BurnResult.Failure;
                else if (e.Restart != ApplyRestart.None || rebootRequired)
                    FinalResult = Enums.BurnResult.SuccessRebootRequired;
                else
                    FinalResult = Enums.BurnResult.Success;
                LogMessage("Apply complete, status {0}, result {1}", e.Status, FinalResult);

                if (restartManager != null)
                {
                    restartManager.Restart();
                    restartManager.EndSession();
                }
                if (Hresult.Succeeded(e.Status) && Products[Enums.Products.flexatrace].ToBeInstalled())
                {
                    FlexaTrace.Start();
                }

                telemetryCallback = () => Dispatcher.BeginInvoke(new Action(ShowResult));
                http.SendTelemetry(String.Format("site_id={0}&version={1}&mode={2}&products={3}&result={4}",
                    HttpUtility.UrlEncode(SiteID), HttpUtility.UrlEncode(MyVersion.ToString()), InstallMode, HttpUtility.UrlEncode(SelectedProductsToID), (int)FinalResult), telemetryCallback);
            }));
        }

        #endregion
    }
}
