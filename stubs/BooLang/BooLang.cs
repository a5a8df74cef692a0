// Stand-in for Boo.Lang.List<T> (Boo runtime list shipped with old Unity): the .NET list under that name.
namespace Boo.Lang
{
    public class List<T> : System.Collections.Generic.List<T> { }
}
