/*
 * Enumerations for an Xcode project file: what build role a file has, which root a file path is
 * relative to, and how a property value is laid out.
 */
namespace UnityEditor.XCodeAPI
{
    internal enum PBXFileType
    {
        NotBuildable = 0,
        Framework = 1,
        Source = 2,
        Resource = 3,
        CopyFile = 4
    }

    public enum PBXSourceTree
    {
        Absolute = 0,
        Group = 1,
        Build = 2,
        Developer = 3,
        Sdk = 4,
        Source = 5
    }

    /// <summary>
    /// Kinds of property value layout, with None as the last entry.
    /// </summary>
    internal enum PropertyType
    {
        Regular = 0,
        RegularList = 1,
        CommentedGuid = 2,
        CommentedGuidList = 3,
        BuildPropertiesList = 4,
        ProjectAttributeList = 5,
        ProjectReferenceList = 6,
        None = 7
    }
}
