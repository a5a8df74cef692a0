/*
 * Contract for a config table of string rows under a header, with methods to load it from a jagged
 * string array (optionally with its source file names), validate it, process it and drop its data,
 * plus typed int, float and string reads of a cell by row and column and a cell check; validation
 * failures are reported through an event carrying the table, two integers and a message string.
 */
using System;
using System.Collections.Generic;

namespace DRARITEC.Generic.Config
{
	public interface IConfigTable
	{
		string Type { get; }
		string ReadableName { get; }
		IEnumerable<string[]> Rows { get; }
		string[] Header { get; }
		IEnumerable<string> SourceFiles { get; }

		event Action<IConfigTable, int, int, string> ValidationFailed;

		void LoadData(string[][] stringTable, IEnumerable<string> sourceFiles);
		void LoadData(string[][] stringTable);
		bool Validate();
		void Process();
		void DropData();

		int GetInt(int row, int column);
		float GetFloat(int row, int column);
		string GetString(int row, int column);
		bool CheckCell(int row, int column);
	}
}
