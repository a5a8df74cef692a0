/*
 * Opens files as TextReaders, through OpenFile and a TryOpenFile variant.
 */
using System.IO;

namespace DRARITEC.Generic
{
	public interface IFileReader
	{
		TextReader OpenFile(string filename);
		TextReader TryOpenFile(string filename);
	}
}
