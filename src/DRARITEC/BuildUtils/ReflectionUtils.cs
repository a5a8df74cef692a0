/*
 * Copies string values between a dictionary and the fields and read-write properties of a type,
 * matching dictionary keys to member names. Init builds a default value for each member's type,
 * converts the string into it and writes it back. Dump stores each member's ToString. Static
 * members are handled by passing a null object with Static binding, as BuildInfo does.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DRARITEC.BuildUtils
{
public class ReflectionUtils
{
	public static void InitObjectFromDictionary (object obj, Dictionary<string, string> dict) {
		InitObjectFromDictionary(obj.GetType(), obj, dict, 
			BindingFlags.Public | BindingFlags.Instance);
	}

	public static void InitObjectFromDictionary (System.Type type,
		object obj,
		Dictionary<string, string> dict,
		BindingFlags bindingAttr) {

		foreach(FieldInfo fi in type.GetFields(bindingAttr)) {
			// Members marked NonSerialized and constants are left out in both directions.
			if(fi.IsNotSerialized) {
				continue;
			}
			if(fi.IsLiteral) {
				continue;
			}

			string value = string.Empty;
			// A member with no entry keeps its current value. A member whose entry fails to
			// convert is overwritten with the default instance, so an int field given "abc"
			// becomes 0.
			var entryExists = dict.TryGetValue(fi.Name, out value);
			if (!entryExists) {
				continue;
			}

            var fieldType = fi.FieldType;
			
			if (fieldType.IsEnum)
			{
				var enumInstance = CreateTypeInstance(fieldType);
				TryParseEnum(ref enumInstance, value, true);
				fi.SetValue(obj, enumInstance);
			} else {
				var instance = CreateTypeInstance(fieldType);
				TryConvertType(value, ref instance);
				fi.SetValue(obj, instance);
			}

		}		
		
		// Only properties with both a getter and a setter take part, matching Dump.
		foreach(PropertyInfo pi in type.GetProperties(bindingAttr)) {
			if(!pi.CanWrite) {
				continue;
			}
			if(!pi.CanRead) {
				continue;
			}

			string value = string.Empty;
			var entryExists = dict.TryGetValue(pi.Name, out value);
			if (!entryExists) {
				continue;
			}

            var fieldType = pi.PropertyType;
            
            if (fieldType.IsEnum)
			{
				var enumInstance = CreateTypeInstance(fieldType);
				TryParseEnum(ref enumInstance, value, true);
				pi.SetValue(obj, enumInstance, null);
			} else {
				var instance = CreateTypeInstance(fieldType);
				TryConvertType(value, ref instance);
				pi.SetValue(obj, instance, null);
			}
		}
	}

	public static void DumpObjectToDictionary (object obj, ref
		Dictionary<string, string> dict) {
		DumpObjectToDictionary(obj.GetType(), obj, ref dict,
			BindingFlags.Public | BindingFlags.Instance);
	}

	public static void DumpObjectToDictionary (System.Type type,
		object obj,
		ref Dictionary<string, string> dict,
		BindingFlags bindingAttr =
		BindingFlags.Public |
		BindingFlags.Instance) {

		foreach(FieldInfo fi in type.GetFields(bindingAttr)) {
			if(fi.IsNotSerialized) {
				continue;
			}
			if(fi.IsLiteral) {
				continue;
			}

			object value = fi.GetValue(obj);
			// A null member value is stored as null; reading it back with Init gives the default
			// instance, which is "" for a string.
			dict[fi.Name] = (value != null) ? value.ToString() : null;
		}		
		
		foreach(PropertyInfo pi in type.GetProperties(bindingAttr)) {
			if(!pi.CanRead) {
				continue;
			}
			if(!pi.CanWrite) {
				continue;
			}

			object value = pi.GetValue(obj, null);
			dict[pi.Name] = (value != null) ? value.ToString() : null;
		}
	}

    public static bool TryParseEnum(ref object variable, string value, bool ignoreCase = false)
    {
		try
        {
            // The current value must be non-null, because its runtime type selects the enum to
            // parse.
            variable = Enum.Parse(variable.GetType(), value, ignoreCase);
			return true;
		}
		catch(Exception) {
			return false;
		}
    }

    public static bool TryConvertType(object from, ref object to)
    {
        try
        {
            // A null source leaves the target unchanged and still reports success. The target must
            // be non-null because its type is the conversion goal.
            if (from != null)
            {
                to = Convert.ChangeType(from, to.GetType());
            }
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static object CreateTypeInstance(Type type)
    {
        // String has no parameterless constructor, so Activator could not build it; other types
        // without one make Activator throw.
        if (type == typeof(string))
        {
            return String.Empty;
        }
        return Activator.CreateInstance(type);
    }

}

}
