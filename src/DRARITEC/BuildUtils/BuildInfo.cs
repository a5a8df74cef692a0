/*
 * Holds build metadata in private static fields that are filled from a text resource named
 * BuildInfo when the class is first used. Load reads key=value lines into a dictionary and passes
 * it to ReflectionUtils. ReflectionUtils matches keys against static non-public field names, so a
 * line such as _buildNumber=45 sets BuildNumber. AsString then formats the loaded values into one
 * summary line.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using UnityEngine;

namespace DRARITEC.BuildUtils
{

public class BuildInfo
{
	#region Constants
	protected const string BuildInfoPath = "BuildInfo";
	/// <summary>
	/// Custom DateTime format used by AsString; the quoted colon prints a literal ':' whatever the
	/// culture's time separator is.
	/// </summary>
	protected const string TimestampFormat = "d-MMM-yyyy HH':'mm";
	#endregion

	#region Static properties
	private static string _bundleIdentifier = string.Empty;
	private static string _bundleVersion = string.Empty;
	private static string _sourceCodeVersion = string.Empty;
	private static int _buildNumber = 0;
	/// <summary>
	/// A file-time tick count, read from the resource as a plain long; AsString treats 0 as not
	/// set.
	/// </summary>
	private static long _buildTimestamp = 0L;
	private static string _buildJob = string.Empty;
	/// <summary>
	/// Defines are kept as one '|'-joined string; the BuildDefines getter splits it again on each
	/// read.
	/// </summary>
	private static string _buildDefines = string.Empty;
	private static string _milestoneCodename = string.Empty;
	private static string _iOsAppId = string.Empty;
		
	public static string BundleIdentifier {
		get {
			return _bundleIdentifier;
		}
		protected set {
			_bundleIdentifier = value;
		}
	}

	public static string BundleVersion {
		get {
			return _bundleVersion;
		}
		protected set {
			_bundleVersion = value;
		}
	}

    public static string SourceCodeVersion
    {
        get
        {
            return _sourceCodeVersion;
        }

        protected set
        {
            _sourceCodeVersion = value;
        }
    }

	public static string BuildJob {
		get {
			return _buildJob;
		}
		protected set {
			_buildJob = value;
		}
	}

	public static int BuildNumber {
		get {
			return _buildNumber;
		}
		protected set {
			_buildNumber = value;
		}
	}

	public static DateTime BuildTimestamp {
		get {
			return DateTime.FromFileTime(_buildTimestamp);
		}
		protected set {
			_buildTimestamp = value.ToFileTime();
		}
	}

	public static IEnumerable<string> BuildDefines {
		get {
			// An empty string splits into one empty element, which AsString joins into an empty
			// line, so no defines are printed.
			return _buildDefines.Split('|');
		}
		protected set {
			_buildDefines = value != null ? string.Join("|", value.ToArray()) : string.Empty;
		}
	}

    public static string MilestoneCodename
    {
        get
        {
            return _milestoneCodename;
        }

        set
        {
            _milestoneCodename = value;
        }
    }

	public static string IosAppID {
		get {
			return _iOsAppId;
		}
		set {
			_iOsAppId = value;
		}
	}

	#endregion

	#region Static constructor

	static BuildInfo()
	{
		// Runs before any static member is first used, so every getter sees loaded values, or the
		// defaults above when the resource is missing.
		Load();
	}

	#endregion

	#region Static methods
	public static string AsString(bool alwaysFullInfo = false)
	{
		var definesLine = string.Join(", ", BuildDefines.ToArray());
		// Argument 4 is the separator, placed before the defines. For example, version 1.2, build
		// 45, no timestamp and defines A|B give "1.2 #45 N/A  |  A, B", and an empty load gives
		// "N/A #0 N/A".
		return string.Format("{0} #{1} {2}{4}{3}",
			!string.IsNullOrEmpty(BundleVersion) ? BundleVersion : "N/A",
			BuildNumber,
			_buildTimestamp > 0L ? BuildTimestamp.ToString(TimestampFormat) : "N/A",
			definesLine,
			!String.IsNullOrEmpty(definesLine.Trim()) ? "  |  " : string.Empty);
	}

	public static void Load()
	{
        var buildInfoTextAsset = Resources.Load<TextAsset> (BuildInfoPath);
		if(buildInfoTextAsset != null) {
			using (var reader = new StringReader(buildInfoTextAsset.text)) {
				var values = new Dictionary<string, string>();

				string buildInfoLine = string.Empty;
				while((buildInfoLine = reader.ReadLine()) != null) {
					int divider = buildInfoLine.IndexOf('=');
					if(divider != -1) {
						var key = buildInfoLine.Substring(0, divider).Trim();
						var value = buildInfoLine.Substring(divider+1).Trim();

						// Lines without '=' are skipped, and a repeated key keeps its last value.
						values[key] = value;
					}
				}

				// A null target with Static | NonPublic binding fills the private static fields;
				// the protected constants are literals and are skipped.
				ReflectionUtils.InitObjectFromDictionary(typeof(BuildInfo), null, values,
					BindingFlags.Static | BindingFlags.NonPublic);
			}
		}
	}
	#endregion
}

}
