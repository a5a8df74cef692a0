// Stand-in for Unity's Android Java bridge (Unity engine): there is no JVM; calls are recorded for the host
// (StandInHost.AndroidCalls) and answer default values, or a new object where a Java object is asked for.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string _className;

        public AndroidJavaObject(string className, params object[] args) : this(className, false) { Record("<init>", args); }

        internal AndroidJavaObject(string className, bool unused) { _className = className; }

        public void Call(string methodName, params object[] args) { Record(methodName, args); }

        public T Call<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return Result<T>(methodName);
        }

        public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }

        public T GetStatic<T>(string fieldName)
        {
            Record(fieldName, null);
            return Result<T>(fieldName);
        }

        public override string ToString() { return _className; }

        private void Record(string member, object[] args)
        {
            StandInHost.AndroidCalls.Add(_className + "." + member + (args == null ? "" : "(" + string.Join(", ", args) + ")"));
        }

        private static T Result<T>(string member)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member, false) : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, false) { }
    }
}
