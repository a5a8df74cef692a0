using System;

namespace DRARITEC.BuildUtils
{
public class BundlesUtils
{
        #region Constants & Statics

        const string BundleFileIdPattern = "{0}.{1}.{2}";
        const string BundleFileNamePattern = "{0}.{1}.{2}.unity3d";
        const string RevisionFileNamePattern = "{0}.revision";

        #endregion


        #region Methods
        
        /// <summary>
        /// Makes bundle file name string
        /// </summary>
        /// <returns>Bundle file name, like: level1.2.255.android.unity3d</returns>
        public static string MakeBundleFileName(string name, string version, UnityEngine.RuntimePlatform platform)
        {
            return string.Format(BundleFileNamePattern, name, version, PlatformString(platform));
        }


        /// <summary>
        /// Makes a bundle file ID that is used to identify the bundle file by the server's manifest
        /// </summary>
        /// <returns>Bundle file id, like: level1.2.255.android</returns>
        public static string MakeBundleFileId(string name, string version, UnityEngine.RuntimePlatform platform)
        {
            return string.Format(BundleFileIdPattern, name, version, PlatformString(platform));
        }

        /// <summary>
        /// Makes a revision file name from the bundle file name
        /// </summary>
        /// <returns>Bundle revision filename, like: level1.2.255.android.unity3d.revision</returns>
        public static string MakeRevisionFileName(string bundleFileName)
        {
            return string.Format(RevisionFileNamePattern, bundleFileName);
        }
		
		public static string PlatformString(UnityEngine.RuntimePlatform platform)
		{
			switch (platform) 
			{
			case UnityEngine.RuntimePlatform.Android:
				return "android";
			case UnityEngine.RuntimePlatform.IPhonePlayer:
				return "ios";
			case UnityEngine.RuntimePlatform.OSXEditor:
			case UnityEngine.RuntimePlatform.OSXPlayer:
			case UnityEngine.RuntimePlatform.WindowsPlayer:
			case UnityEngine.RuntimePlatform.WindowsEditor:
			case UnityEngine.RuntimePlatform.LinuxPlayer:
				return "pc";
			default:
				throw new NotSupportedException("platform=" + platform);

			}
		}
        #endregion
};

}
