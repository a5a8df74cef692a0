/*
 * Throws an Exception tagged ASSERT, with the message and the caller's file and line, when the
 * condition is false. Because of Conditional, calls are dropped entirely unless ENABLE_ASSERT is
 * defined where they are compiled.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace DRARITEC.Generic
{
    public static class Assert
    {
        [Conditional("ENABLE_ASSERT")]
        public static void Is(bool condition, string message = null)
        {
            if (!condition)
            {
                var builder = new StringBuilder();
                builder.Append("ASSERT");
                if (!String.IsNullOrEmpty(message))
                {
                    builder.Append(" : ").Append(message);
                }
                var caller = new StackTrace(true).GetFrame(1);
                builder.Append(" (at ").Append(caller.GetFileName()).Append(":").Append(caller.GetFileLineNumber()).Append(")");
                throw new Exception(builder.ToString());
            }
        }
    }
}
