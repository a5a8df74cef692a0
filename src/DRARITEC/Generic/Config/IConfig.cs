/*
 * Contract for a config store that loads and validates all tables, returns them by type or by type
 * and name, and reads a table from a StreamReader.
 */
using System;
using System.IO;

namespace DRARITEC.Generic.Config
{
	public interface IConfig
	{
		T GetTable<T>() where T : class, IConfigTable;

		T GetTable<T>(string name) where T : class, INamedConfigTable;

		void LoadAll();

		bool ValidateAll(Action<string> errorHandler);

		T LoadTable<T>(StreamReader reader) where T : class, IConfigTable, new();
	}
}
