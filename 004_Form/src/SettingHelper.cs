/*
 * Picks the configuration folder: for an executable installed under Program Files it returns a
 * folder under common application data, otherwise the current folder .\ is returned.
 */
using System.Diagnostics;
using System.IO;
using System;

public static class SettingHelper
{
	/// <summary>
	/// コンフィグレーションファイルのフォルダー取得
	/// </summary>
	/// <returns>
	/// Program Files または Program Files (x86) 以下の場合は共通アプリケーションデータ以下、
	/// それ以外はカレントフォルダー
	/// </returns>
	public static string GetConfigurationFileFolder()
	{
		string program = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
		string programFilesFolder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
		string programFilesX86Folder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);

		if (!program.StartsWith(programFilesFolder, StringComparison.OrdinalIgnoreCase) && !program.StartsWith(programFilesX86Folder, StringComparison.OrdinalIgnoreCase))
		{
			return @".\";
		}

		string[] folders = program.Split(Path.DirectorySeparatorChar);

		// IndexOf matches exactly and with case, unlike the StartsWith check above, so a
		// differently cased folder name also ends up returning .\.
		int index = Array.IndexOf(folders, "Program Files");

		if (index < 0)
		{
			index = Array.IndexOf(folders, "Program Files (x86)");
		}

		// At least three parts must follow Program Files; for example C:\Program
		// Files\Maker\Product\app.exe splits into five parts with index 1, so Maker and Product
		// give appdata\Maker\Product\.
		if (index < 0 || folders.Length < index + 4)
		{
			return @".\";
		}

		string appdata = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

		string makerName = folders[index + 1];
		string productName = folders[index + 2];

		return appdata + "\\" + makerName + "\\" + productName + "\\";
	}
}
