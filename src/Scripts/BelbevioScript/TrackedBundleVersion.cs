/*
 * Holds a fixed table of tracked app versions, each pairing a display string with an index. The
 * singleton's history lists the two entries in order, and Current returns the singleton's current
 * entry, which starts at the first one. The Android version code comes back as a constant.
 */
using System.Collections;
using UnityEngine;

public class TrackedBundleVersionInfo
{
    public readonly string VersionString;
    public readonly int VersionNumber;
  
    public TrackedBundleVersionInfo(string versionString, int versionNumber)
    {
        VersionString = versionString;
        VersionNumber = versionNumber;
    }
}



public class TrackedBundleVersion
{
    public static readonly string bundleIdentifier = "com.norlevo.savecountingsheep";

    public static readonly TrackedBundleVersionInfo Version_1_0 = new TrackedBundleVersionInfo("1.0", 0);
    public static readonly TrackedBundleVersionInfo Version_2_0 = new TrackedBundleVersionInfo("2.0", 1);

    public ArrayList history = new ArrayList();

    public TrackedBundleVersionInfo current = Version_1_0;

    /// <summary>
    /// Declared after the version fields, so static initialisation builds them before this
    /// constructor adds them to history; moved above them, it would add nulls.
    /// </summary>
    public static readonly TrackedBundleVersion Instance = new TrackedBundleVersion();

    public static TrackedBundleVersionInfo Current
    {
        get { return Instance.current; }
    }
    public static int CurrentAndroidBundleVersionCode
    {
        get
        {
            return 9;
        }
    }

    public TrackedBundleVersion()
    {
        history.Add(Version_1_0);
        history.Add(Version_2_0);
    }
};
