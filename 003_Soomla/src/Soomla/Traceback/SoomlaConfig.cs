/*
 * Collects the settings for starting the SDK: user id, test mode, advertising id collection,
 * version validation, attribution sending, log level, and the init and SDK-configuration
 * callbacks. The constructor sets the defaults, and each property then overrides one of them. The
 * SDK-configuration callback and the connector-loading flag have private setters, so they change
 * only together, through the setSdkConfigCallback overloads.
 */
using System;

namespace Soomla.Traceback {
  public class SoomlaConfig {
    private String userId;
    /// <summary>
    /// Kept apart from userId so that an id explicitly set to null can be told from one never set.
    /// </summary>
    private bool userIdSet;
    private bool testMode;
    private bool collectAdvertisingId;
    private bool validateVersions;
    private bool sendAttributionData;

    private ISoomlaInitCallback soomlaInitCallback;
    private ISoomlaSdkConfigCallback soomlaSdkConfigCallback;
    private bool loadConnectorsAfterConfig;

    private SoomlaLogLevel logLevel;

    /** Constructor **/
    public SoomlaConfig() {
      // Defaults: no user id, test mode off, advertising id collection, version validation and
      // attribution sending on, LoadConnectorsAfterConfig off, and INFO logging.
      this.userId = null;
      this.testMode = false;
      this.collectAdvertisingId = true;
      this.validateVersions = true;
      this.userIdSet = false;
      this.sendAttributionData = true;
      this.loadConnectorsAfterConfig = false;
      this.logLevel = SoomlaLogLevel.INFO;
    }

    /** Getters & Setters **/

    /**
     * An id for your unique user.
     **/
    public String UserId {
      get { return userId; }
      set {
        // Any assignment, including null, marks the id as set.
        this.userIdSet = true;
        this.userId = value;
      }
    }

    /**
     * This boolean indicates whether the user's Id was set.
     **/
    internal bool UserIdSet {
      get { return userIdSet; }
    }

    /**
     * This boolean tells Soomla's framework whether it should work in test mode.
     **/
    public bool TestMode {
      get { return testMode; }
      set { this.testMode = value; }
    }

    /**
     * This boolean tells Soomla's framework whether it should collect the user 
     * advertising ID.
     **/
    public bool CollectAdvertisingId {
      get { return collectAdvertisingId; }
      set { this.collectAdvertisingId = value; }
    }

    /**
     * This boolean tells Soomla's framework whether it should validate
     * that the SDK version and the plugin version you are using are up to date.
     **/
    public bool ValidateVersions {
      get { return validateVersions; }
      set { this.validateVersions = value; }
    }

    /**
   * This boolean tells if we should send attribution if there is any. 
   */
    public bool SendAttributionData {
      get { return sendAttributionData; }
      set { this.sendAttributionData = value; }
    }

    public SoomlaLogLevel LogLevel {
      get { return logLevel; }
      set { this.logLevel = value; }
    }

    public ISoomlaInitCallback InitCallback {
      get { return soomlaInitCallback; }
      set { this.soomlaInitCallback = value; }
    }

    public ISoomlaSdkConfigCallback SdkConfigCallback {
      get { return soomlaSdkConfigCallback; }
      private set { this.soomlaSdkConfigCallback = value; }
    }

    public bool LoadConnectorsAfterConfig {
      get { return loadConnectorsAfterConfig; }
      private set { this.loadConnectorsAfterConfig = value; }
    }

    /// <summary>
    /// Always resets LoadConnectorsAfterConfig to false, overwriting a true value left by an
    /// earlier two-argument call.
    /// </summary>
    public void setSdkConfigCallback(ISoomlaSdkConfigCallback callback) {
      this.SdkConfigCallback = callback;
      this.LoadConnectorsAfterConfig = false;
    }

    /// <summary>
    /// The only way to turn LoadConnectorsAfterConfig on; it sets the flag in the same step as the
    /// callback.
    /// </summary>
    public void setSdkConfigCallback(ISoomlaSdkConfigCallback callback,
     bool loadConnectorsAfterConfig) {
      this.SdkConfigCallback = callback;
      this.LoadConnectorsAfterConfig = loadConnectorsAfterConfig;
    }
  }
}
