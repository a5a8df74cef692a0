/*
 * Marks a config entry whose Type string names a [ConfigParametr] class, so the editor offers those
 * classes to pick from.
 */
using System;

namespace Config.MyBearConfig
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ParametrTypeAttribute : Attribute
    {
    }
}
