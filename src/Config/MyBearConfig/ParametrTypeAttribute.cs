/*
 * Marks a config entry whose Type string names a [ConfigParametr] class; nothing in the game reads
 * the mark.
 */
using System;

namespace Config.MyBearConfig
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ParametrTypeAttribute : Attribute
    {
    }
}
