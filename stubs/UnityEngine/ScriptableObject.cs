// Stand-in for UnityEngine.ScriptableObject and TextAsset (Unity engine): data assets.
using System;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        /// <summary>
        /// No Awake or OnEnable is sent to the new instance here. Unity calls both on it.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            SerializedFields.FillDefaults(so);
            return so;
        }
    }

    public class TextAsset : Object
    {
        [SerializeField] private byte[] m_Bytes = new byte[0];

        private TextAsset() { }

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
    }
}
