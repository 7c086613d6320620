/*
 * Runs a cross-promotion full-screen ad. It merges a server XML config, which holds priority lists
 * and per-app settings and is cached on disk, with stored per-app counters, downloads each
 * promoted app's ad image, and shows one through a spawned ad prefab. Init loads the stored
 * counters and the cached config, merges them into crossableCsApps, then starts the resume pass.
 * That pass downloads the config again when it is too old or the environment is staging, checks
 * which promoted apps are now installed, and fetches missing or changed images. ShowFullAd takes
 * the first ReadyToServe app in priority order whose image loads, counts an impression and runs
 * PerformAdRotationCheck, which raises the limits of the apps still in rotation once no
 * impressions remain. ShowFullAd, DisableFullAd and the button handlers return early when the
 * EnableAllTech or EnableOGCrossSell flags are off.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

public class OGCrossSell : BasePlugin, IOGCrossSell
{
    #region Constants
    /// <summary>
    /// Sent as the environment form field. While staging is set, every resume pass downloads the
    /// config whatever its age.
    /// </summary>
    public const string EnvironmentStaging = "staging";
    public const string EnvironmentLive = "live";
    public const string OGCrossSellShowTimingIdentifier = "OGCrossSellShowTimingId";
    #endregion

    #region member variables
    /// <summary>
    /// Sent as the key form field of the config request in DownloadAndLoadConfig.
    /// </summary>
    private string CrossSellConfigKey = "cross_sell";
    /// <summary>
    /// Key of the priority entry used as the fallback list when no entry matches priorityKey.
    /// </summary>
    private string DefaultPriorityKeyword = "*";
    /// <summary>
    /// Init resets this to live and the backdoor download buttons switch it. OnAppResumeCoroutine
    /// reads it to decide whether the config must be downloaded again.
    /// </summary>
    private string environment = EnvironmentLive;
    /// <summary>
    /// Minimum age in hours of the cached config file before IsConfigTooOld asks for a new
    /// download. Init sets it to 0 in dev mode and from remote config otherwise.
    /// </summary>
    private int downloadConfigOnlyAfterXHours = 4;
    
    /// <summary>
    /// SKU of the running app. MergeDbAndConfig and GetAppStatusSummary drop it from the priority
    /// list, so the app never promotes itself.
    /// </summary>
    private string ourSku;
    /// <summary>
    /// Selects this game's entry among the config's priority entries.
    /// </summary>
    private string priorityKey;
    
    // config
    private OGCrossSellConfig config;

    // serializable data
    private OGCrossSellDb db;
    /// <summary>
    /// Each MergeDbAndConfig rebuilds this in priority order, skipping this app's own SKU and any
    /// SKU without an app config. It stays null until a config with a usable priority list has been
    /// merged.
    /// </summary>
    public List<CsApp> crossableCsApps; // determined by combining config and db. containins list of cross sell apps with priority prefix and without 
    /// <summary>
    /// Set from LoadCachedImageFromDisk in ShowFullAd. TickButtonClicked uses it to open the store,
    /// and CrossButtonClicked clears it.
    /// </summary>
    private CsApp selectedCsApp;   // crossable app currently showing

    /// <summary>
    /// Must be true before OnAppResumeCoroutine starts, because that coroutine does nothing
    /// otherwise.
    /// </summary>
    private Boolean initCompleted;  // prevents multiple calls of init

    private Sprite cachedSprite;   // cached image, to set in adDisplayPrefab
    /// <summary>
    /// Key of the sprite held in cachedSprite: the SKU followed by the image hash.
    /// LoadCachedImageFromDisk skips decoding the file again when the chosen app still gives the
    /// same key.
    /// </summary>
    private string cachedSpriteHash;
    private string serverApiPath;    
    private GameObject prefab;    
    public OGCrossSellPrefabScript prefabController;

    /// <summary>
    /// Reset to null at the start of each check and created only on the first new install, so the
    /// delegate fires only when at least one app is new.
    /// </summary>
    private List<CsApp> newInstallCsApps;   // when CheckDeviceInstalledApps() are run, contains list of details of apps that are newly install, just to be sent to callback

    /// <summary>
    /// Set while OnAppResumeCoroutine is running, so resumes, retries and remote config refreshes
    /// that arrive meanwhile don't start a second download pass.
    /// </summary>
    private bool AppResumeCoroutineLock;

    #endregion
    #region derived properties
    /// <summary>
    /// Folder under persistentDataPath that holds the cached config file and the downloaded ad
    /// images.
    /// </summary>
    private string CrossSellFolderPath {
        get { return UnityEngine.Application.persistentDataPath + "/CrossSell"; }
    }
    private string ConfigFilePath {
        get { return CrossSellFolderPath + "/OGCrossSellConfig.xml"; }
    }
    #endregion
    #region mandatory startup methods
    /// <summary>
    /// Steps run in a fixed order. LoadDb and LoadConfig must both finish before MergeDbAndConfig
    /// can build crossableCsApps, and initCompleted must be true before OnAppResumeCoroutine
    /// starts. _ClearData also calls this again after wiping the data.
    /// </summary>
    public override void Init()
    {
        Reset();

        this.ourSku = OGKey.Sku;
        this.priorityKey = OGKey.OGCrossSellPriorityKey;
        this.serverApiPath = OGKey.OGServerApiPath;
        this.environment = EnvironmentLive;
        // Zero hours makes IsConfigTooOld true whenever the clock is at or past the file's last
        // write, so dev builds download the config on each resume.
        this.downloadConfigOnlyAfterXHours = OGKey.IsDevMode ? 0 : TechMgr.Remote.Config.OGCrossSellDownloadConfigOnlyAfterXHours;
        this.initCompleted = false;

        // A repeated Init replaces the ad view made by the last one.
        if (this.prefab != null) {
            GameObject.Destroy(this.prefab);
        }
        // The ad view is loaded from Resources and parented under this plugin's transform.
        // ShowFullAd hands the sprite to prefabController.
        this.prefab = GameObject.Instantiate(Resources.Load<GameObject>("OGCrossSellAdPrefab"));
        this.prefab.transform.SetParent(this.transform, false);
        this.prefab.SetActive(true);
        this.prefabController = this.prefab.gameObject.GetComponentInChildren<OGCrossSellPrefabScript>();

        
        // make sure folder exists
        if (!Directory.Exists(CrossSellFolderPath))
        {
            Directory.CreateDirectory(CrossSellFolderPath);
            // Only done when the folder is first created here.
            TechMgr.NativeHelper.ExcludeFilePathFromICloudBackup(CrossSellFolderPath);
        }
        
        // The database comes before the config: LoadDb's version upgrades must finish before
        // MergeDbAndConfig reads any counters.
        LoadDb();

        LoadConfig();

        // With no cached config, as on a first run, this does nothing, and crossableCsApps stays
        // null until the first download completes.
        this.MergeDbAndConfig();
          
        this.initCompleted = true;
        if (m_logEnabled) {
            Debug.Log("[OGCrossSell] Init Successful!.\nisPortrait = " + OGKey.IsPortrait);
        }

        // Unity runs the coroutine synchronously up to its first yield, and its first step checks
        // initCompleted, which is why the flag is set just above.
        StartCoroutine(OnAppResumeCoroutine());

        if (OGKey.IsDevMode) {
            _TestThisAppCrossSellDetection();
        }

        // Removing the handler before adding it keeps a single subscription when Init runs again,
        // as it does from _ClearData.
        TechMgr.Remote.onRemoteConfigRefreshedDelegate -= OGCrossSell_OnRemoteConfigRefreshed;
        TechMgr.Remote.onRemoteConfigRefreshedDelegate += OGCrossSell_OnRemoteConfigRefreshed;
    }
    
    // to be called before rendering something to the screen.
    public bool ShowFullAd()
    {     
        // Each failed precondition returns false. The feature flag check sits outside the try
        // block and logs even when m_logEnabled is off.
        if (OGKey.EnableAllTech == false || OGKey.EnableOGCrossSell == false) {
            Debug.Log("[OGCrossSell] ShowFullAdIfConditionsAndTimingOk :: EnableAllTech or EnableOGCrossSell false");
            return false;
        }

        bool canShowAd = true;
        
        try {
            if (initCompleted == false) {
                if (m_logEnabled) {
                    Debug.Log("[OGCrossSell] :: FullAdShow() :: FAILED :: Please call InitializeCrossSell() with your SKU first.");
                }
                return false;
            }

            // check if user buy remove ad
            if (db.isDisableFullAd == true)
            {
                if (m_logEnabled) {
                    Debug.LogFormat("[OGCrossSell] :: FullAdShow() :: FAILED :: Aleardy buy remove ad.");
                }
                    
                return false;
            }
            
            // Picks the first ReadyToServe app in priority order whose image loads and leaves its
            // sprite in cachedSprite; gives null when no app qualifies.
            selectedCsApp = LoadCachedImageFromDisk();
            // Reasons are concatenated so the dev log lists every failed check at once.
            string noAdReason = string.Empty;

            if (config == null) {
                noAdReason += "Cross Sell Config not loaded, probably not downloaded yet.";
                canShowAd = false;
            }

            if (crossableCsApps == null) {
                noAdReason += "No available ad to display. Priority list is empty for [ " + priorityKey + " ].";
                canShowAd = false;
            }
         
            if (selectedCsApp == null) {
                noAdReason += "No available ad to display. Check Priority List in log.";
                canShowAd = false;
            }
            
            if (canShowAd == false) {
                if (OGKey.IsDevMode && m_logEnabled) {
                    Debug.Log("[OGCrossSell] :: FullAdShow() :: Failed to display ads, reasons:\n" +
                    noAdReason +  
                    "\n[ Priority List ]=\n" + GetAppStatusSummary());
                }
                // A failed show starts a resume pass so config and images can arrive for the next
                // attempt. The lock in OnAppResumeCoroutine turns this into a no-op while a pass
                // is already running.
                StartCoroutine(OnAppResumeCoroutine());  // retry
                return canShowAd;
            }
            
            if (this.cachedSprite == null) {
                if (m_logEnabled) {
                    Debug.LogError("[OGCrossSell] :: FullAdShow() :: FAILED :: Error = this.cachedSprite is null, probably a bug, check code.");
                }
                return false;
            }

            // cycle immediately
            selectedCsApp.appData.impressionCount += 1;

            // reset status if reached limit
            if (selectedCsApp.appData.impressionCount >= selectedCsApp.appData.currentRotationLimit) {
                // Example: with currentRotationLimit 5 and 4 impressions, this show brings the
                // count to 5 and marks the app LimitReached. The next ShowFullAd then moves on to
                // the next ReadyToServe app in priority order.
                selectedCsApp.appData.status = CsAppStatus.LimitReached;
            }

            // Runs after the status change. When this was the last app with impressions left, the
            // limits are raised in the same call and the rotation starts again from the top of the
            // priority list.
            PerformAdRotationCheck();

            // Hands over the sprite that LoadCachedImageFromDisk decoded for selectedCsApp.
            prefabController.SetAdImageSprite(this.cachedSprite);
            prefabController.ShowAd();

            // fire event
            if (this.onAdPopupDelegate != null) {
                if (m_logEnabled) {
                    Debug.Log("<<<<< [CALLBACK OGCrossSell] OnCrossSellAdPopup() :: This is the CallBack when ad is open.");
                }
                // Listeners get the SKU of the promoted app, not this app's own SKU.
                this.onAdPopupDelegate(this.selectedCsApp.appData.sku);
            }
            
            if (m_logEnabled) {
                Debug.Log("[OGCrossSell] :: FullAdShow() :: Ad Available. Displaying App [ " + this.selectedCsApp.appConfig.sku + " ]");
            }
        } catch (Exception e) {
            if (m_logEnabled) {
                Debug.LogError("[OGCrossSell] Exception caught: " + e.ToString());
            }
        }
        
        return canShowAd;
    }
    /// <summary>
    /// Sets the stored flag that makes ShowFullAd return false from then on, and saves the model at
    /// once so the flag outlives a restart.
    /// </summary>
    public void DisableFullAd() {
        if (OGKey.EnableAllTech == false || OGKey.EnableOGCrossSell == false) {
            Debug.Log("[OGCrossSell] ShowFullAdIfConditionsAndTimingOk :: EnableAllTech or EnableOGCrossSell false");
            return;
        }

        this.db.isDisableFullAd = true;
        TechMgr.Datastore.SaveModelToDisk<OGCrossSellDb>();
    }

    /// <summary>
    /// Tells the listener the shown app's SKU and forgets the selection. A later tick press does
    /// nothing until ShowFullAd selects an app again.
    /// </summary>
    public void CrossButtonClicked()
    {
        if (OGKey.EnableAllTech == false || OGKey.EnableOGCrossSell == false) {
            Debug.Log("[OGCrossSell] ShowFullAdIfConditionsAndTimingOk :: EnableAllTech or EnableOGCrossSell false");
            return;
        }
            
        try {
            if (this.onCrossButtonClickedDelegate != null) {
                if (m_logEnabled) {
                    Debug.Log("<<<<< [CALLBACK OGCrossSell] OnCrossSellCrossButtonClicked() :: This is the CallBack when user clicked the cross button.");
                }
                this.onCrossButtonClickedDelegate(this.selectedCsApp.appData.sku);
            }
            this.selectedCsApp = null;
        } catch (Exception e) {
            if (m_logEnabled) {
                Debug.LogError("[OGCrossSell] Exception caught: " + e.ToString());
            }
        }
    }
    
    /// <summary>
    /// Counts a click, opens the store page of the selected app, notifies the listener and records
    /// the SKU in the clicked list. Does nothing when no ad is selected.
    /// </summary>
    public void TickButtonClicked()
    {
        if (OGKey.EnableAllTech == false || OGKey.EnableOGCrossSell == false) {
            Debug.Log("[OGCrossSell] ShowFullAdIfConditionsAndTimingOk :: EnableAllTech or EnableOGCrossSell false");
            return;
        }
        
        try {
            if (this.selectedCsApp != null) {

                this.selectedCsApp.appData.clickCount += 1;

                // no need to count installs, install is counted at "OnAppInstall" callback
                TechMgr.NativeHelper.OpenDeviceAppStore(this.selectedCsApp.appConfig.itunesAppId, this.selectedCsApp.appConfig.androidPackage);

                if (this.onTickButtonClickedDelegate != null) {
                    if (m_logEnabled) {
                        Debug.Log("<<<<< [CALLBACK OGCrossSell] OnCrossSellTickButtonClicked() :: This is the CallBack when ad is clicked.\n");
                    }
                    this.onTickButtonClickedDelegate(this.selectedCsApp.appData.sku);
                }

                // Kept so CheckDeviceInstalledApps can later mark an install of this app as coming
                // after a click on its ad.
                this.SaveIsClickedYes(this.selectedCsApp.appData.sku);
            }
        } catch (Exception e) {
            if (m_logEnabled) {
                Debug.LogError("[OGCrossSell] Exception caught: " + e.ToString());
            }
        }
    }

    /// <summary>
    /// Splits the comma-joined SKU list stored in the model and looks for an exact, case-sensitive
    /// match. Example: "a,b" gives true for "b" and false for "B".
    /// </summary>
    private bool IsClickedYes(string sku)
    {
        var arr = this.db.clickedYesStrings.Split(',');
        foreach (string s in arr) {
            if (s == sku) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Appends the SKU once and saves the model. Example: "a" plus "b" gives "a,b", and adding "b"
    /// again leaves it unchanged.
    /// </summary>
    private void SaveIsClickedYes(string sku)
    {
        if (IsClickedYes(sku)) {
            return; // already saved
        }

        if (string.IsNullOrEmpty(this.db.clickedYesStrings)) {
            this.db.clickedYesStrings = sku;
        } else {
            this.db.clickedYesStrings = string.Format("{0},{1}", this.db.clickedYesStrings, sku);
        }
            
        TechMgr.Datastore.SaveModelToDisk<OGCrossSellDb>();
    }

    /// <summary>
    /// A new remote config version starts a resume pass. Only EnableAllTech is checked here, and
    /// the pass does nothing before Init has completed.
    /// </summary>
    private void OGCrossSell_OnRemoteConfigRefreshed(bool isNewVersion)
    {
        if (OGKey.EnableAllTech == false) {
            return;
        }
            
        if (isNewVersion) {
            this.StartCoroutine(OnAppResumeCoroutine());
        }
    }

    #endregion
    #region public delegates
    /// <summary>
    /// Callback signatures. The string ones receive the SKU of the promoted app involved.
    /// </summary>
    public delegate void OnAdPopupDelegate(string sku);
    /// <summary>
    /// Receives all apps found newly installed in one check, in a single call.
    /// </summary>
    public delegate void OnAppInstalledDelegate(List<CsApp> newInstalledCsApps);
    public delegate void OnCrossButtonClickedDelegate(string sku);
    public delegate void OnTickButtonClickedDelegate(string sku);

    public OnAdPopupDelegate onAdPopupDelegate { get; set;}
    public OnCrossButtonClickedDelegate onCrossButtonClickedDelegate { get; set;}
    public OnTickButtonClickedDelegate onTickButtonClickedDelegate { get; set;}
    public OnAppInstalledDelegate onAppInstalledDelegate { get; set;}
    #endregion
    #region private methods

    /// <summary>
    /// Clears the in-memory state and marks init incomplete. The ad view, the files and the stored
    /// model are left as they are.
    /// </summary>
    private void Reset()
    {
        this.config = null;
        this.db = null;
        this.crossableCsApps = null;
        this.selectedCsApp = null;
        this.cachedSprite = null;
        this.cachedSpriteHash = null;
        this.initCompleted = false;
    }

    /// <summary>
    /// Fetches the stored model and raises its schema version one step at a time up to
    /// AppCrossSellDsVersion. The model is saved after each step, so an interrupted upgrade resumes
    /// from the last finished step.
    /// </summary>
    private void LoadDb()
    {
        this.db = TechMgr.Datastore.GetModel<OGCrossSellDb>();

        // call db version update methods step by step (so any update is guaranteed to pass thru all intermediate versions)
        while(this.db.dbCrossSellDsVersion < this.db.AppCrossSellDsVersion) {
            
            // Versions 0 and 1 need no data change. The step from 2 to 3 moves the clicked list
            // from PlayerPrefs into the model.
            switch(this.db.dbCrossSellDsVersion) {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    // updating from version 2 to 3
                    this.db.clickedYesStrings = PlayerPrefs.GetString("OGCrossSell_isClickedYes", string.Empty);
                    break;
                default:
                    // Unknown versions jump straight to the target, and the increment below then
                    // ends the loop.
                    this.db.dbCrossSellDsVersion = this.db.AppCrossSellDsVersion; // set to current version if no cases are matched
                    break;
            }
                
            this.db.dbCrossSellDsVersion += 1;
            TechMgr.Datastore.SaveModelToDisk<OGCrossSellDb>();
        }
    }

    /// <summary>
    /// Reads the config cached on disk by the last successful download. A missing or unreadable
    /// file leaves config null, which MergeDbAndConfig and ShowFullAd treat as not downloaded yet.
    /// </summary>
    private void LoadConfig()
    {
        string xmlStr = null;
        if (File.Exists(this.ConfigFilePath)) {
            try {
                xmlStr = File.ReadAllText(this.ConfigFilePath);
                config = this.DeserializeXmlToConfig(xmlStr);
            } catch (Exception e) {
                Debug.LogError("[OGCrossSell] LoadConfig() :: Unable to serialize model [ " + this.ConfigFilePath + " ], error=" + e.Message);
            }
        }

        if (config != null) {
            if (m_logEnabled) {
                Debug.LogFormat("[OGCrossSell] Config, Version: [ {0}-v{1} ] read from disk successfully!\n\n", config.configSource,
                                config.configVersion);
            }
        } else {
            if (m_logEnabled) {
                Debug.Log("[OGCrossSell] LoadConfig :: Config file not downloaded yet. Waiting for downloading to complete before re-loading.");
            }
        }
    }

    /// <summary>
    /// Rebuilds crossableCsApps from the priority list. Each SKU other than ours that has an app
    /// config gets its stored counters found or created and paired with its config. Does nothing
    /// when config or db is missing.
    /// </summary>
    private void MergeDbAndConfig()
    {
        if (config != null && db != null) {
            // Cleared first, so a config without a usable priority list leaves no list from the
            // previous merge behind.
            crossableCsApps = null;
            
            List<string> priority = this.DetermineSkuPriorityFromConfig();
            
            if (priority != null) {
                crossableCsApps = new List<CsApp>();
                
                foreach (string sku in priority) {
                    
                    // skip current app;s
                    if (sku == ourSku) {
                        continue;
                    }
                    
                    // find appconfig
                    CsAppConfig appConfig = GetAppConfigFromConfig(sku);
                    if (appConfig == null) {
                        if (m_logEnabled) {
                            Debug.LogWarning("[OGCrossSell] There's a sku [ " + sku + " ] in our priority list but without an AppConfig defined in xml, let's skip this sku.");
                        }
                        continue;
                    }                   
                    
                    // find appdata
                    CsAppData appData = GetAppDataFromDb(sku);
                    // A new SKU starts with the config's rotation limit and default counters and
                    // is added to the stored list, so it persists from here on.
                    if (appData == null) {  // if not yet in db, create
                        appData = new CsAppData();
                        appData.sku = sku;
                        appData.currentRotationLimit = appConfig.rotationLimit;
                        db.appData.Add(appData);
                    }  
                    else {  // if already in db, verify if new config is increasing 
                        // The stored limit is only raised, never lowered. Example: a stored 8 with
                        // config 10 becomes 10, while a stored 12 stays 12, since rotation resets
                        // can push the stored value past the config.
                        if (appData.currentRotationLimit < appConfig.rotationLimit) {
                            appData.currentRotationLimit = appConfig.rotationLimit;
                        }
                    }
                    
                    // combination 

                    CsApp combined = new CsApp(appData, appConfig);
                    crossableCsApps.Add(combined);
                }
                
                // Runs before the save, so any limit increase from a spent rotation is stored
                // along with new entries.
                PerformAdRotationCheck();
                TechMgr.Datastore.SaveModelToDisk<OGCrossSellDb>();  // save after crossable apps determined. after this, do not set internal Db Apps
            }
            
            if (crossableCsApps != null && crossableCsApps.Count > 0)
            {
                if (m_logEnabled) {
                    Debug.Log("[OGCrossSell] Config Loaded. \n[ " + crossableCsApps.Count + " ] crossable apps available!\n\n");
                    
                }
            }
            else {
                if (m_logEnabled) {
                    Debug.Log("[OGCrossSell] Config Loaded. \nNo available apps for crossing under [ " + ourSku + " ].\n");
                    
                }
            }
        }
    }

    /// <summary>
    /// Each crossable app not yet marked installed is checked with both its deep-link scheme and
    /// its iOS index scheme. A hit marks it Installed, deletes its ad file, clears its image fields
    /// and notes whether its ad was clicked. Exceptions are logged rather than thrown.
    /// </summary>
    private void CheckDeviceInstalledApps()
    {
        try {
            newInstallCsApps = null;
            if (crossableCsApps != null) {
                foreach (CsApp csApp in crossableCsApps) {
                    if (csApp.appData.status != CsAppStatus.Installed) {
                        if (IsAppInstalled(csApp.appConfig.deepLinkScheme, csApp.appConfig.androidPackage) || IsAppInstalledIndex(csApp.appConfig.deepLinkSchemeIOS9Index, csApp.appConfig.androidPackage)) {
                            csApp.appData.status = CsAppStatus.Installed;
                            
                            // delete file on install
                            if (csApp.appData.fullAdFilename != null) {
                                string adFilePath = Path.Combine(this.CrossSellFolderPath, csApp.appData.fullAdFilename);
                                if (File.Exists(adFilePath)) {
                                    File.Delete(adFilePath);
                                }
                            }
                            // Because the status is Installed, DownloadAdImagesIfNeeded skips this
                            // app from now on, and PerformAdRotationCheck leaves it out of the
                            // remaining count.
                            csApp.appData.fullAdFilename = null;
                            csApp.appData.fullAdHash = null;
                            csApp.IsClickedYes = IsClickedYes(csApp.appConfig.sku);
                            
                            // add to newly installed
                            if (newInstallCsApps == null) {
                                newInstallCsApps = new List<CsApp>();
                            }
                            newInstallCsApps.Add(csApp);
                        }
                    }
                }
                
                // Installed apps stop counting toward remaining impressions, so an install alone
                // can use up the rotation and trigger a reset.
                PerformAdRotationCheck();  // perform if any app became installed in the meantime
            }
            
            if (newInstallCsApps != null && newInstallCsApps.Count > 0) {
                // trigger delegate to new installed
                if (onAppInstalledDelegate != null) {
                    if (m_logEnabled) {
                        Debug.Log("<<<<< [CALLBACK OGCrossSell] OnCrossSellAppInstalled() :: Number of Apps Installed = " + newInstallCsApps.Count);
                    }
                    // One call with the whole batch rather than one per app.
                    onAppInstalledDelegate(newInstallCsApps);
                }
                
                foreach (CsApp csApp in newInstallCsApps) {
                    if (m_logEnabled) {
                        Debug.LogFormat("CrossSell App installed: [ {0} ({1}) ]\n", csApp.appConfig.appTitle, csApp.appConfig.sku);
                    }
                }
            }
        } catch (Exception e) {
            if (m_logEnabled) {
                Debug.LogError("[OGCrossSell] Exception caught: " + e.ToString());
            }
        }
    }

    /// <summary>
    /// Walks crossableCsApps in priority order. Returns the first ReadyToServe app whose image is
    /// already cached or decodes from disk, leaving its sprite in cachedSprite, or null when none
    /// does. An app whose file is missing goes back to PreparingAd.
    /// </summary>
    private CsApp LoadCachedImageFromDisk()
    {
        try {
            if (crossableCsApps != null) {
                
                foreach (CsApp csApp in crossableCsApps) {

                    if (csApp.appData.status == CsAppStatus.ReadyToServe) {

                        // if texture to load has already been loaded to cachedSprite and texture was not updated, return to save loading time
                        if (cachedSpriteHash != null 
                            && cachedSpriteHash.Equals(csApp.appData.sku + csApp.appData.fullAdHash)
                            && cachedSprite != null) {
                            
                            if (m_logEnabled) {
                                Debug.Log("[OGCrossSell] LoadAdImageFromDisk :: Image [ " + csApp.appData.fullAdFilename + " ] texture loaded previously. Returning previous texture.");
                            }
                            
                            return csApp;
                        }
                        
                        string filepath = null;
                        if (csApp.appData.fullAdFilename != null) {
                            filepath = Path.Combine(this.CrossSellFolderPath, csApp.appData.fullAdFilename);
                        }
                        
                        if (filepath == null || File.Exists(filepath) == false) {
                            if (m_logEnabled) {
                                Debug.LogWarningFormat("[OGCrossSell] PrepareFullAd :: [ {0} ] App Status = readyToServe but cannot find file in [ {1} ]. Resetting status to PreparingAd.", csApp.appData.sku, filepath);
                            }
                            
                            // Clearing the hash makes DownloadAdImagesIfNeeded fetch the image
                            // again on the next pass. Meanwhile the loop moves on to the next app.
                            csApp.appData.status = CsAppStatus.PreparingAd;  // reset status  
                            csApp.appData.fullAdHash = null;
                            csApp.appData.fullAdFilename = null;
                        }
                        else {
                            try {
                                // Create a texture. Texture size does not matter, since
                                // LoadImage will replace with the incoming image size.
                                byte[] imageData = System.IO.File.ReadAllBytes(filepath);
                                
                                Texture2D texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
                                // LoadImage reports a file it cannot decode by returning false.
                                if (!texture.LoadImage(imageData)) {
                                    throw new Exception("not a PNG or JPG image");
                                }
                                // Pivot at the centre; the sprite covers the whole decoded
                                // texture.
                                this.cachedSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                                
                                // The same SKU-plus-hash key that the check above compares
                                // against.
                                this.cachedSpriteHash = csApp.appData.sku + csApp.appData.fullAdHash;

                                if (m_logEnabled) {
                                    Debug.Log("[OGCrossSell] ProcessCsAppForFullPageAd :: Image [ " + csApp.appData.fullAdFilename + " ] texture loaded successfully!");
                                }
                                
                                // break loop
                                return csApp;
                            }
                            catch (Exception e) {
                                // A failed decode leaves the status unchanged and lets the loop
                                // try the next app.
                                if (m_logEnabled) {
                                    Debug.LogError("[OGCrossSell] Error during loading of texture [ " + csApp.appData.fullAdFilename + " ] : " + e);
                                }
                            }
                        }
                    }
                }
            }
        } catch (Exception e) {
            if (m_logEnabled) {
                Debug.LogError("[OGCrossSell] Exception caught: " + e.ToString());
            }
        }
        
        return null;
    }

    /// <summary>
    /// Runs at most one pass at a time. It downloads and merges a new config when the cached one is
    /// too old or the environment is staging; otherwise it only checks installs and fetches images.
    /// Calls made before init completes, or while a pass is running, fall straight through.
    /// </summary>
    private IEnumerator OnAppResumeCoroutine()
    {
        if (this.initCompleted && this.AppResumeCoroutineLock == false) {
            this.AppResumeCoroutineLock = true;

            if (this.IsConfigTooOld() || this.environment == EnvironmentStaging) { // download config first if config is old or in staging environment
                yield return StartCoroutine(this.DownloadConfig_MergeConfigAndDb_CheckInstall_DownloadImages());
            } else {  // if not old and in LIVE environment dont download config
                yield return StartCoroutine(this.CheckInstall_DownloadImages());
            }
            
            this.AppResumeCoroutineLock = false;
        }
        yield return null;
    }
    
    #region coroutines: live and staging config download
    /// <summary>
    /// Backdoor actions. Each sets the environment, which stays set for later resumes, then runs
    /// the full download pass without taking the resume lock.
    /// </summary>
    private void _DownloadLiveConfig()
    {
        this.environment = OGCrossSell.EnvironmentLive;
        
        StartCoroutine(_DownloadConfigCoroutine());
    }
    
    private void _DownloadStagingConfig()
    {
        this.environment = OGCrossSell.EnvironmentStaging;

        StartCoroutine(_DownloadConfigCoroutine());
    }

    /// <summary>
    /// Reports on the backdoor status line once the pass ends, whether or not the download
    /// succeeded.
    /// </summary>
    private IEnumerator _DownloadConfigCoroutine()
    {
        yield return StartCoroutine(this.DownloadConfig_MergeConfigAndDb_CheckInstall_DownloadImages());
        TechMgr.Backdoor.SetStatus("Cross Sell Config Downloaded");
    }
    #endregion

    /// <summary>
    /// The order matters. The merge needs the new config, the install check needs the merged list,
    /// and the image download needs the install statuses to skip installed apps. A failed download
    /// still runs the later steps against the previous config.
    /// </summary>
    private IEnumerator DownloadConfig_MergeConfigAndDb_CheckInstall_DownloadImages()
    {
        yield return StartCoroutine(this.DownloadAndLoadConfig());
        this.MergeDbAndConfig();
        this.CheckDeviceInstalledApps();
        yield return StartCoroutine(this.DownloadAdImagesIfNeeded());
        
        yield return null;
    }

    /// <summary>
    /// Posts the config key and environment with an API key header. On success it replaces config
    /// and writes the raw XML to disk, which also renews the write time that IsConfigTooOld reads.
    /// A network error or unparsable reply leaves the config and the file unchanged, so the next
    /// resume tries again.
    /// </summary>
    private IEnumerator DownloadAndLoadConfig()
    {
        if (m_logEnabled) {
            Debug.Log("[OGCrossSell] :: DownloadAndLoadConfig () :: Downloading Config ... [ START ]");
        }

        if (this.serverApiPath == null) {
            if (m_logEnabled) {
                Debug.LogError("[OGCrossSell] :: DownloadAndLoadConfig () :: Downloading Config ... FAILED. ServerHost is null.");
            }
            yield break;
        }

        string url = this.serverApiPath + "/config";
        WWWForm form = new WWWForm();
        form.AddField("key", this.CrossSellConfigKey);
        form.AddField("environment", this.environment);

        // Starts from the form's own headers and adds the API key.
        Dictionary<string, string> headers = new Dictionary<string, string>(form.headers);
        headers.Add("api_key", OGKey.OGServerApiKey);

        // Making a GET/POST request    
        if (m_logEnabled) {
            Debug.Log("[OGCrossSell] Downloading config.\nURL=[ " + this.serverApiPath + "/config"
                      + " ]\n\n");
        }
        // Passing form data makes WWW send a POST request.
        using(WWW www = new WWW(url, form.data, headers)) {

            yield return www;
            
            // Wait for result, then check for errors
            if (!string.IsNullOrEmpty(www.error)) {
                if (m_logEnabled) {
                    Debug.LogWarning("[OGCrossSell] :: DownloadAndLoadConfig - www.error = " + www.error);
                }
                yield break;
            }
            
            OGCrossSellConfig tempConfig = DeserializeXmlToConfig(www.text);
            if (tempConfig == null) {
                if (m_logEnabled) {
                    Debug.LogWarning("[OGCrossSell] :: DownloadAndLoadConfig() - Unable to deserialize cross sell config: \n\n" + www.text);
                }
                yield break;
            }
               
            this.config = tempConfig;
            
            string configString = www.text;
            // Written only after parsing succeeded, so the cached file is replaced only by XML
            // that parsed.
            File.WriteAllText(ConfigFilePath, configString);
        }
        
        if (config != null) {                 
            if (m_logEnabled) {
                Debug.Log("[OGCrossSell] :: Download Config from OGServer successful.\n");
            }
        }     
        
        yield return null;
    }

    /// <summary>
    /// Used when the config is still fresh: no download or merge, only the install check and the
    /// image fetch.
    /// </summary>
    private IEnumerator CheckInstall_DownloadImages()
    {
        CheckDeviceInstalledApps();
        yield return StartCoroutine(this.DownloadAdImagesIfNeeded());
        yield return null;
    }
    
    /// <summary>
    /// For each crossable app, picks the portrait or landscape image by orientation. The image is
    /// downloaded when the stored hash is missing or differs from the config's, unless the app is
    /// installed. A successful download saves the file and records hash, filename and ReadyToServe;
    /// a failed one leaves the app unchanged, so the next pass tries again.
    /// </summary>
    private IEnumerator DownloadAdImagesIfNeeded()
    {
        // check if cross apps and config 
        if (crossableCsApps == null || crossableCsApps.Count == 0) {
            if (m_logEnabled) {
                Debug.Log("[OGCrossSell] No priority found in config or Config is not downloaded yet.\nSkip Download Image routine.");
            }
            yield break;
        }

        if (!Directory.Exists(CrossSellFolderPath)) {
            Directory.CreateDirectory(CrossSellFolderPath);
        }
        
        // for each crossable ad, download files if not yet downloaded
        int downloadCount = 0;

        foreach (CsApp app in crossableCsApps) {
            
            string imageUrl = OGKey.IsPortrait ? app.appConfig.fullAdPortraitUrl : app.appConfig.fullAdLandscapeUrl;
            string imageHash = OGKey.IsPortrait ? app.appConfig.fullAdPortraitHash : app.appConfig.fullAdLandscapeHash;

            if (imageUrl == null || imageUrl.Length == 0) {
                if (m_logEnabled) {
                    Debug.LogWarningFormat("[OGCrossSell] :: DownloadAdImagesIfNeeded() - imageUrl of [ {0} ] is empty in config.\nVerify OGServer cross sell config.", app.appConfig.sku);
                }
                continue;
            }
            
            if (imageHash == null || imageHash.Length == 0) {
                if (m_logEnabled) {
                    Debug.LogWarningFormat("[OGCrossSell] :: DownloadAdImagesIfNeeded() - imageHash of [ {0} ] is empty in config.\nVerify OGServer cross sell config.", app.appConfig.sku);
                }
                continue;
            }
            
            // Example: a stored hash h1 against a config hash h2 means the image changed and is
            // downloaded. Equal hashes skip the app without a request.
            if (app.appData.fullAdHash == null || app.appData.fullAdHash.Equals(imageHash) == false) {
                if (app.appData.status != CsAppStatus.Installed) {
                    if (m_logEnabled) {
                        Debug.Log("[OGCrossSell] :: DownloadAdImagesIfNeeded () :: Downloading [ " + imageUrl + " ]...");
                    }

                    using(WWW www = new WWW(imageUrl)) {
                        yield return www;
                        
                        try {
                            if (!string.IsNullOrEmpty(www.error)) {
                                if (m_logEnabled) {
                                    Debug.LogWarning("[OGCrossSell] :: DownloadAdImagesIfNeeded() - www.error = " + www.error);
                                }
                                // Moves on to the next app; the using block still disposes the
                                // request.
                                continue;
                            }
                            
                            // write it to file
                            var filename = Path.GetFileName(imageUrl);
                            var filepath = Path.Combine(CrossSellFolderPath, filename);
                            System.IO.File.WriteAllBytes(filepath, www.bytes);
                            
                            // update 
                            app.appData.fullAdHash = imageHash;
                            app.appData.fullAdFilename = filename;
                            // A new image also returns an app from LimitReached or PreparingAd to
                            // ReadyToServe.
                            app.appData.status = CsAppStatus.ReadyToServe;
                            downloadCount += 1;
                            
                            if (m_logEnabled) {
                                Debug.Log("[OGCrossSell] Image [ " + imageUrl + " ] downloaded successfully. File size = " + Mathf.RoundToInt(www.bytesDownloaded / 1024f) + " kb");
                            }
                        } catch (Exception e) {
                            if (m_logEnabled) {
                                Debug.LogError("[OGCrossSell] Exception caught: " + e.ToString());
                            }
                        }   
                    }
                }
            }
        }
        
        if (m_logEnabled) {
            Debug.Log("[OGCrossSell] :: Download Images rountine completed! Downloaded [ " + downloadCount + " ] images.\n");
        }
        
        yield return null;
    }

    #region app detect tests
    /// <summary>
    /// Dev check that this app's own deep-link scheme or Android package can be detected, with the
    /// result shown on the backdoor status line. Skipped in the editor.
    /// </summary>
    private void _TestThisAppCrossSellDetection() 
    {
        if (UnityEngine.Application.isEditor) {
            return;
        }

        bool deepLinkFound = TechMgr.NativeHelper.DetectApp(OGKey.DeepLinkScheme, OGKey.AndroidPackageName);
        if (deepLinkFound) {
            if (LogEnabled) {
                Debug.Log("========= > PackageName Found [ " + OGKey.AndroidPackageName + " ].\n");
            }
            TechMgr.Backdoor.SetStatus("Android PackageName FOUND: " + OGKey.AndroidPackageName);
        }
        else {
            Debug.LogError("========= > Deeplink Install Test :: Deeplink setup [ " + OGKey.DeepLinkScheme + " ] FAILED. Please verify settings.");
            TechMgr.Backdoor.SetStatus("Deeplink FAILED. Scheme " + OGKey.DeepLinkScheme + " not found in app.");
        }
    }

    /// <summary>
    /// The same check, using this app's iOS index scheme.
    /// </summary>
    private void _TestThisAppCrossSellDetectionIndex() 
    {
        if (UnityEngine.Application.isEditor) {
            return;
        }

        bool deepLinkFound = TechMgr.NativeHelper.DetectApp(OGKey.DeepLinkSchemeIOS9Index, OGKey.AndroidPackageName);
        if (deepLinkFound) {
            if (LogEnabled) {
                Debug.Log("========= > PackageName Found [ " + OGKey.AndroidPackageName + " ].\n");
            }
            TechMgr.Backdoor.SetStatus("Android PackageName FOUND: " + OGKey.AndroidPackageName);
        }
        else {
            Debug.LogError("========= > Deeplink Install Test :: Deeplink setup [ " + OGKey.DeepLinkSchemeIOS9Index + " ] FAILED. Please verify settings.");
            TechMgr.Backdoor.SetStatus("Deeplink FAILED. Scheme " + OGKey.DeepLinkSchemeIOS9Index + " not found in app.");
        }


    }
    
    private void _OpenThisAppDeepLink() 
    {
        Application.OpenURL(OGKey.DeepLinkScheme); 
    }
    #endregion

    
    /// <summary>
    /// Builds the priority log text: one numbered line per priority SKU other than ours that has
    /// both stored data and a config, giving status and impressions out of the current limit, and
    /// marking the app on screen. Example line: "[1]: a \t[ReadyToServe, impression=2/5]". The
    /// header counts ReadyToServe apps against the listed apps.
    /// </summary>
    private string GetAppStatusSummary()
    {
        if (config == null) {
            return string.Format("[OGCrossSell] 0 available app, config not found!");
        }

        List<string> priority = this.DetermineSkuPriorityFromConfig();
        if (priority == null) {
            return string.Format("[OGCrossSell] 0 available app, Priority not found or not available for this sku {0}!", ourSku);
        }

        int crossApps = 0;
        int availableCrossApps = 0;
        string appDetail = string.Empty;
        foreach (var sku in priority) {
            if (sku == ourSku) {
                continue;
            }

            CsAppData db = GetAppDataFromDb(sku);
            CsAppConfig cfg = GetAppConfigFromConfig(sku);

            if (db != null && cfg != null) {
                appDetail += string.Format("[{0}]: {1} \t[{2}, impression={3}/{4}]", ++crossApps, sku, (CsAppStatus)db.status, db.impressionCount, db.currentRotationLimit);

                if (db.status == CsAppStatus.ReadyToServe) {
                    availableCrossApps++;
                }

                if (selectedCsApp != null && db.sku == selectedCsApp.appConfig.sku) {
                    appDetail += " <- CURRENTLY SHOWING THIS AD";
                }

                appDetail += "\n";
            }
        }
        
        appDetail = string.Format("[OGCrossSell] Ads Summary: {0} of {1} available apps. Priority:\n{2}\n\n", availableCrossApps, crossApps, appDetail);
        return appDetail;
    }

    #region  XML functions
    /// <summary>
    /// Parses config XML. A parse error is logged together with the input and gives null instead of
    /// an exception.
    /// </summary>
    private OGCrossSellConfig DeserializeXmlToConfig(string xmlStr)
    {
        OGCrossSellConfig ogConfig = null;

        if (xmlStr != null) {
            try {
                var ser = new XmlSerializer(typeof(OGCrossSellConfig));
                var reader = XmlReader.Create(new StringReader(xmlStr));
                ogConfig = (OGCrossSellConfig)ser.Deserialize(reader);
            } catch (Exception e) {
                Debug.LogError("[OGCrossSell] :: DeserializeXmlToObject() - exception: " + e.StackTrace + "\n\nFailed to serialize this xml:\n" + xmlStr);
            }
        }

        return ogConfig;
    }
    #endregion

    /// <summary>
    /// True when the cached config file is at least downloadConfigOnlyAfterXHours old by its last
    /// write time. With no file, DateTime.MinValue plus the hours lies in the past, so a download
    /// is requested. Example: a file written at 10:00 with 4 hours gives false until 14:00 and true
    /// from then on.
    /// </summary>
    private bool IsConfigTooOld()
    {
        DateTime MinTime = DateTime.MinValue;
        if (System.IO.File.Exists(this.ConfigFilePath)) {
            MinTime = System.IO.File.GetLastWriteTime(this.ConfigFilePath);
        }
        if (DateTime.Now >= MinTime.AddHours(this.downloadConfigOnlyAfterXHours)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Case-insensitive SKU lookup in the stored list. Gives null when db or its list is missing or
    /// no entry matches.
    /// </summary>
    private CsAppData GetAppDataFromDb(string sku)
    {
        if (db == null || db.appData == null) {
            return null;
        }

        foreach (CsAppData dbApp in db.appData) {
            if (string.Equals(sku, dbApp.sku, StringComparison.OrdinalIgnoreCase)) {
                return dbApp;
            }
        }

        return null;
    }

    /// <summary>
    /// The same case-insensitive lookup against the config's app entries.
    /// </summary>
    private CsAppConfig GetAppConfigFromConfig(string sku)
    {
        if (config == null || config.appConfigs == null) {
            return null;
        }

        foreach (CsAppConfig configApp in config.appConfigs) {
            if (string.Equals(sku, configApp.sku, StringComparison.OrdinalIgnoreCase)) {
                return configApp;
            }
        }
        
        return null;
    }

    /// <summary>
    /// Each entry has the form key:sku1,sku2, with spaces removed first, and an entry for
    /// priorityKey wins over the * entry. Example: "* : a,b" and "mygame:c, a" with priorityKey
    /// mygame give [c, a]. Entries without exactly one colon are ignored, a later entry with the
    /// same key replaces an earlier one, and null comes back when neither key is present.
    /// </summary>
    private List<string> DetermineSkuPriorityFromConfig()
    {
        List<string> skuPriority = null;

        try {
            // determine priority
            if (config == null || config.crossPriorities == null) {
                return null; // no priority
            }

            string defaultPriority = null;
            string gamePriority = null;

            // each entry is "key:sku1,sku2,...", where key is a priority key or the wildcard "*"
            foreach(string cp in config.crossPriorities) {
                string spaceTrimmed = cp.Replace(" ", string.Empty);
                var pair = spaceTrimmed.Split(':');
                if (pair != null && pair.Length == 2) {
                    string key = pair[0].Trim();
                    string value = pair[1].Trim();

                    if (string.Equals(key, DefaultPriorityKeyword, StringComparison.OrdinalIgnoreCase)) {
                        defaultPriority = value;
                    }
                    else if (string.Equals(key, priorityKey, StringComparison.OrdinalIgnoreCase)) {
                        gamePriority = value;
                    }
                }
            }

            // determine if priority should be game specific, or default
            string priority = defaultPriority;
            if (gamePriority != null) {
                priority = gamePriority;
            }
            if (priority == null) {
                if (m_logEnabled) {
                    Debug.LogError("[OGCrossSell] :: GetPriorityList() :: ERROR - Config file doesn't contain any priority list including wildcard *. Kindly check config file.");
                }
                return null;
            }

            skuPriority = new List<string>();

            string[] split = priority.Split(',');
            foreach (var skuString in split) {
                skuPriority.Add(skuString.Trim());                
            }
        } catch (Exception e) {
            if (m_logEnabled) {
                Debug.LogError("[OGCrossSell] Exception caught: " + e.ToString());
            }
        }

        return skuPriority;
    }

    /// <summary>
    /// Both methods call the same native detection; they differ only in which iOS identifier the
    /// caller passes.
    /// </summary>
    public bool IsAppInstalled(string iOSDeepLink, string androidPackage)
    {
        return TechMgr.NativeHelper.DetectApp(iOSDeepLink, androidPackage);
    }

    public bool IsAppInstalledIndex(string iOSDeepLinkDetect, string androidPackage)
    {  
        return TechMgr.NativeHelper.DetectApp(iOSDeepLinkDetect, androidPackage);
    }

    /// <summary>
    /// Sums the impressions left, each limit minus count floored at 0, over every app not
    /// installed. When none remain, apps in NotDownloaded, ReadyToServe or LimitReached get their
    /// config rotation limit added to their current limit, and LimitReached ones go back to
    /// ReadyToServe. Example: A at 5/5 and B at 3/3 leave 0, so A becomes 5/10 and B becomes 3/6.
    /// </summary>
    private void PerformAdRotationCheck()
    {
        try {
            if (crossableCsApps != null) {
                
                // determine remaining count to display across available
                int totalRemainingCount = 0;
                foreach (CsApp a in crossableCsApps) {
                    if (a.appData.status != CsAppStatus.Installed) {
                        int remaining = a.appData.currentRotationLimit - a.appData.impressionCount;
                        // The floor stops an app that is past its limit from cancelling another
                        // app's remaining impressions: A at 7/5 would otherwise subtract 2 from
                        // B's 2 left.
                        if (remaining < 0) {
                            remaining = 0;
                        }
                        totalRemainingCount += remaining;
                    }
                }

                // if 0 remaining count, add the limit count (reset the rotation count)
                if (totalRemainingCount <= 0) {
                    foreach (CsApp a in crossableCsApps) {
                        // PreparingAd apps count toward the remaining sum above but get no
                        // increase here.
                        if (a.appData.status == CsAppStatus.NotDownloaded || a.appData.status == CsAppStatus.ReadyToServe|| a.appData.status == CsAppStatus.LimitReached) {
                            a.appData.currentRotationLimit += a.appConfig.rotationLimit;

                            // reset statuses of csapps that reached their limit
                            if (a.appData.status == CsAppStatus.LimitReached) {
                                a.appData.status = CsAppStatus.ReadyToServe;
                            }
                        }
                    }
                }
            }
        } catch (Exception e) {
            if (m_logEnabled) {
                Debug.LogError("[OGCrossSell] Exception caught: " + e.ToString());
            }
        }
    }
    #endregion
    #region backdoor internal methods
    /// <summary>
    /// Backdoor wrapper. It reports the popup even when ShowFullAd returned false.
    /// </summary>
    private void _ShowFullAd()
    {
        ShowFullAd();
        TechMgr.Backdoor.SetStatus("[OGCrossSell] Ad Popped up");
    }

    /// <summary>
    /// Logs an app entry for this app in the config's XML layout, filled from its own keys, with
    /// fixed impression and rotation limits and empty image fields.
    /// </summary>
    private void _PrintMyCsConfig()
    {
        Debug.LogFormat("[OGCrossSell] Copy and Paste the following to OGServer Cross Sell Config\n" +
        "===================================================\n\n" +
        "  <csAppConfig>\n" +
        "    <sku>" + OGKey.Sku + "</sku>\n" +
        "    <appTitle>" + OGKey.AppStoreTitle + "</appTitle>\n" +
        "    <shortAppTitle>" + OGKey.AppShortNameOnDevice + "</shortAppTitle>\n" +
        "    <itunesAppId>" + OGKey.IOSAppID + "</itunesAppId>\n" +
        "    <androidPackage>" + OGKey.AndroidPackageName + "</androidPackage>\n" +
        "    <deepLinkScheme>" + OGKey.DeepLinkScheme + "</deepLinkScheme>\n" +
        "    <deepLinkSchemeIOS9Index>" + OGKey.DeepLinkSchemeIOS9Index + "</deepLinkSchemeIOS9Index>\n" +
        "    <impressionLimit>10000</impressionLimit>\n" +
        "    <rotationLimit>5</rotationLimit>\n" +
        "    <fullAdPortraitUrl></fullAdPortraitUrl>\n" +
        "    <fullAdPortraitHash></fullAdPortraitHash>\n" +
        "  </csAppConfig>\n\n");
    }
    
    private void _PrintPriority()
    {
        Debug.LogFormat("[ OGCrossSell Priority List ]\n{0}\n", GetAppStatusSummary());
    }

    private void _PrintPriorityConfig()
    {
        Debug.LogFormat("[ OGCrossSell Priority Config ]\n{0}\n", crossableCsApps.ConvertObjectToXmlString("List of Crossable Apps (Prioritized)"));
    }
    
    private void _PrintCrossSellConfig()
    {
        Debug.LogFormat("[ OGCrossSell ] Current Config: serverApiPath={0}\n" +
        "============={1}\n", serverApiPath,
                        config.ConvertObjectToXmlString("CrossSell Config"));
    }

    /// <summary>
    /// Deletes the cross sell folder, with its cached config and images, and the stored model, and
    /// clears the in-memory state. Init then runs again: it recreates the folder and, with no
    /// config file left, starts a new download.
    /// </summary>
    private void _ClearData()
    {
        if (Directory.Exists(CrossSellFolderPath)) {
            Directory.Delete(CrossSellFolderPath, true);
        }
        TechMgr.Datastore.__DeleteModelFromDisk<OGCrossSellDb>();
        Reset();
        TechMgr.Backdoor.SetStatus("[OGCrossSell] Data Reset.");

        // reinit
        Init();
    }

    #endregion
    #region overrides (input)
    /// <summary>
    /// Adds the cross sell buttons to the backdoor menu. Nothing is added while the feature flags
    /// are off.
    /// </summary>
    public override void _RegisterBackdoor()
    {
        if (OGKey.EnableAllTech == false || OGKey.EnableOGCrossSell == false) {
            return;
        }
            
        TechMgr.Backdoor.AddTitle("[ OGCrossSell ]");
        
        TechMgr.Backdoor.AddButton("Enable/Disable Logs", delegate {
            // Toggles m_logEnabled, which gates most of this class's logging.
            m_logEnabled = !m_logEnabled;
            TechMgr.Backdoor.SetStatus("CrossSell Log Enabled = " + m_logEnabled);
        });
        TechMgr.Backdoor.AddButton("Show CrossSell Ad", _ShowFullAd);
        TechMgr.Backdoor.AddSpacing();

        TechMgr.Backdoor.AddButton("Download Staging Config", _DownloadStagingConfig);
        TechMgr.Backdoor.AddButton("Download Live Config", _DownloadLiveConfig);
        TechMgr.Backdoor.AddSpacing();

        TechMgr.Backdoor.AddButton("Copy CrossSell Config for Upload", _PrintMyCsConfig);
        TechMgr.Backdoor.AddSpacing();

        TechMgr.Backdoor.AddButton("Print Priority Summary", _PrintPriority);
        TechMgr.Backdoor.AddButton("Print Priority Config", _PrintPriorityConfig);    
        TechMgr.Backdoor.AddButton("Print Current CrossSell Config", _PrintCrossSellConfig);
        TechMgr.Backdoor.AddSpacing();

        TechMgr.Backdoor.AddButton("Test CrossSell App Installed Detection", _TestThisAppCrossSellDetection);
        TechMgr.Backdoor.AddButton("Test URL Schemes Dectect Index in ios", _TestThisAppCrossSellDetectionIndex);
        TechMgr.Backdoor.AddButton("Open Deeplink in Browser", _OpenThisAppDeepLink);
        TechMgr.Backdoor.AddSpacing();

        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Re-Initialize Data", _ClearData);
    }
    
    /// <summary>
    /// A false pause status starts the resume pass. Skipped in the editor, while the feature flags
    /// are off, or before Init has completed.
    /// </summary>
    public override void _OnApplicationPause(bool pauseStatus)
    {
        if (UnityEngine.Application.isEditor || OGKey.EnableAllTech == false || OGKey.EnableOGCrossSell == false) {
            return;
        }

        // wait until initialized
        if (initCompleted == false) {
            return;
        }
        
        if (!pauseStatus) {
            StartCoroutine(OnAppResumeCoroutine());
        }
    }
    #endregion
}
