/*
 * Static helpers over System.IO that check whether a file exists before acting and throw a plain
 * Exception on an empty name, a missing file or a file that already exists. Reads and writes go
 * through ValidateFileExists, which calls GetFileExists, which first rejects an empty name. Append
 * and prepend read the whole file and then write it back. A separately stored current path can be
 * set and put in front of file names.
 */
using System;
using System.IO;
using UnityEngine;

public class FileManager
{
	/// <summary>
	/// Set only through SetCurrentPath and null until then; concatenating null with a name gives
	/// just the name.
	/// </summary>
	protected static string currentPath;

	public FileManager()
	{
	}

	public static string GetPersistentDataPath()
	{
		return Application.persistentDataPath;
	}

	public static string GetCurrentPath()
	{
		return currentPath;
	}

	public static void SetCurrentPath(string path)
	{
		currentPath = path;
	}

	public static string GetRelativeFilePath(string fileName)
	{
		// Plain concatenation with no separator: a current path of "saves" and a name of "a.json"
		// give "savesa.json", so the stored path must end with a separator.
		return GetCurrentPath() + fileName;
	}

	/// <summary>
	/// Creates an empty file together with its directory.
	/// Raises an exception if the file already exists.
	/// </summary>
	public static void CreateFile(string fileName)
	{
		// Throws if the file is already there, so this never overwrites an existing file.
		ValidateFileDoesNotExist(fileName);

		// The directory is created first because File.Create fails when the folder is missing; a plain
		// file name has no folder part to create.
		string directoryName = Path.GetDirectoryName(fileName);
		if (!string.IsNullOrEmpty(directoryName))
			CreateDirectory(directoryName);

		FileStream fileStream = File.Create(fileName);
		// Closes the stream at once so the new empty file is not left open.
		fileStream.Close();
	}

	public static void CreateDirectory(string directoryName)
	{
		if (!GetDirectoryExists(directoryName))
		{
			Directory.CreateDirectory(directoryName);
		}
	}

	public static bool GetDirectoryExists(string directoryName)
	{
		return Directory.Exists(directoryName);
	}

	/// <summary>
	/// Deletes the file. Will raise an exception if the file
	/// does not exist.
	/// </summary>
	public static void DeleteFile(string fileName)
	{
		ValidateFileExists(fileName);
		File.Delete(fileName);
	}

	public static bool GetFileExists(string fileName)
	{
		// An empty name throws "Invalid file name" here before the file system is touched.
		ValidateFileName(fileName);

		return File.Exists(fileName);
	}

	/// <summary>
	/// Returns the contents of a file. Raises an exception
	/// if the file does not exist.
	/// </summary>
	public static string GetFileContents(string fileName)
	{
		ValidateFileExists(fileName);
		return File.ReadAllText(fileName);
	}

	/// <summary>
	/// Changes the contents of a file to the provided content.
	/// Raises an exception if the file does not exist.
	/// </summary>
	public static void SetFileContents(string fileName, string fileContentsNew)
	{
		ValidateFileExists(fileName);
		File.WriteAllText(fileName, fileContentsNew);
	}

	public static void AppendFileContents(string fileName, string fileContentsNew)
	{
		// Both the read and the write throw if the file is missing, and the whole file is
		// rewritten each time.
		string fileContents = GetFileContents(fileName);
		fileContents = fileContents + fileContentsNew;

		SetFileContents(fileName, fileContents);
	}

	public static void PrependFileContents(string fileName, string fileContentsNew)
	{
		string fileContents = GetFileContents(fileName);
		fileContents = fileContentsNew + fileContents;

		SetFileContents(fileName, fileContents);
	}

	public static void TruncateFileContents(string fileName)
	{
		// Throws on a missing file instead of creating it.
		SetFileContents(fileName, string.Empty);
	}

	// --------------------
	// Internal methods
	// --------------------

	/// <summary>
	/// Returns true of the file name length is strictly positive.
	/// </summary>
	protected static bool GetFileNameIsValid(string fileName)
	{
		return fileName.Length > 0;
	}

	/// <summary>
	/// Throws an exception of the file name is invalid
	/// (does not have a length greater than zero).
	/// </summary>
	protected static void ValidateFileName(string fileName)
	{
		bool valid = GetFileNameIsValid(fileName);
		if (!valid)
		{
			throw new Exception("Invalid file name");
		}
	}

	/// <summary>
	/// Throws an exception if the file name is invalid or if a
	/// file by that name does not exist.
	/// </summary>
	protected static void ValidateFileExists(string fileName)
	{
		bool fileExists = GetFileExists(fileName);
		if (!fileExists)
		{
			throw new Exception("File does not exist");
		}
	}

	/// <summary>
	/// Throws an exception if a file with that name already
	/// exists or if the file name is invalid.
	/// </summary>
	protected static void ValidateFileDoesNotExist(string fileName)
	{
		bool fileExists = GetFileExists(fileName);
		if (fileExists)
		{
			throw new Exception("File already exists");
		}
	}
}
