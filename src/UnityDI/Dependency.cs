/*
 * Marks a public property that the container fills with the registered object of the property's type.
 */
using System;

namespace UnityDI
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class Dependency : Attribute
    {
    }
}
