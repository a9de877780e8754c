/*
 * Checks a remote version file against a locally stored one and, when they differ, downloads a
 * zip, replaces the Debug folder with its contents and records the new version, then starts
 * Debug/Gegamo.exe. Main drives this flow and uses DownloadFile for both downloads. All paths are
 * built from the current working directory, not the executable's location. A failed download,
 * delete or extract ends Main before the launch step.
 */
using System;
using System.IO;
using System.Net;
using System.IO.Compression;
using System.Diagnostics;
class Program
{
	static string Art = @"
 _____ _____ _____ ____  _      ____ 
/  __//  __//  __//  _ \/ \__/|/  _ \
| |  _|  \  | |  _| / \|| |\/||| / \|
| |_//|  /_ | |_//| |-||| |  ||| \_/|
\____\\____\\____\\_/ \|\_/  \|\____/
                                     
";
	static void Main()
	{
		Console.WriteLine(Art);
		Console.WriteLine("-- Welcome to Gegamo's bootstrapper --\n");

		// The environment variable replaces only the host part, and the release paths below are
		// appended to it as they are.
		string baseUrl = Environment.GetEnvironmentVariable("BOOTSTRAPPER_BASE_URL") ?? "https://github.com";
		string versionUrl = "/solbebex/gegamo/releases/download/ohio/version.txt";
		string zipUrl = "/solbebex/gegamo/releases/download/ohio/Gegamo.zip";

		string currentDirectory = Directory.GetCurrentDirectory();
		string localVersionPath = Path.Combine(currentDirectory, "local_version.txt");
		string tempVersionPath = Path.Combine(currentDirectory, "version.txt");
		string zipPath = Path.Combine(currentDirectory, "Gegamo.zip");
		string debugFolder = Path.Combine(currentDirectory, "Debug");

		Console.WriteLine("Checking for updates...");

		if (!DownloadFile(baseUrl + versionUrl, tempVersionPath))
		{
			Console.WriteLine("Failed to check for updates!");
			return;
		}

		string remoteVersion = File.Exists(tempVersionPath) ? File.ReadAllText(tempVersionPath) : "";
		string localVersion = File.Exists(localVersionPath) ? File.ReadAllText(localVersionPath) : "";

		// This is an exact text comparison, so any difference in content or trailing whitespace
		// triggers an update. A missing local file reads as "", so a first run with a non-empty
		// remote file always updates.
		if (remoteVersion != localVersion)
		{
			Console.WriteLine("New version available! Updating...");

			if (!DownloadFile(baseUrl + zipUrl, zipPath))
			{
				Console.WriteLine("Failed to download the update!");
				return;
			}

			// The old Debug folder is removed first because this ExtractToDirectory overload
			// throws if a file it extracts already exists.
			if (Directory.Exists(debugFolder))
			{
				try
				{
					Directory.Delete(debugFolder, true);
				}
				catch (Exception ex)
				{
					Console.WriteLine("Failed to delete existing files: " + ex.Message);
					return;
				}
			}

			try
			{
				ZipFile.ExtractToDirectory(zipPath, currentDirectory);
				File.Delete(zipPath);

				// The version is recorded only after extraction succeeds, so a failed update is
				// retried on the next run.
				File.WriteAllText(localVersionPath, remoteVersion);
				Console.WriteLine("Update completed successfully!");
			}
			catch (Exception ex)
			{
				Console.WriteLine("Failed to unzip the update: " + ex.Message);
				return;
			}
		}
		else
		{
			Console.WriteLine("You are already using the latest version.");
		}

		Console.WriteLine("\nThank you for using Gegamo!");
		Console.WriteLine("Launching...\n");
		string executableToRun = Path.Combine(debugFolder, "Gegamo.exe");
		if (File.Exists(executableToRun))
		{
			try
			{
				Process.Start(new ProcessStartInfo { FileName = executableToRun, UseShellExecute = true });
			}
			catch (Exception ex)
			{
				Console.WriteLine("Failed to launch the executable: " + ex.Message);
			}
		}
		else
		{
			Console.WriteLine("Executable not found: " + executableToRun);
		}
	}

	/// <summary>
	/// Any exception is printed and turned into false.
	/// </summary>
	static bool DownloadFile(string url, string outputPath)
	{
		try
		{
			using (WebClient client = new WebClient())
			{
				client.DownloadFile(url, outputPath);
			}
			return true;
		}
		catch (Exception ex)
		{
			Console.WriteLine($"Failed to download {url}: {ex.Message}");
			return false;
		}
	}
}
