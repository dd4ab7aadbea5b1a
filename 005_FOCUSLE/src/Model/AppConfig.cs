/*
 * Builds every file path the application uses from two roots. The first is a per-machine
 * configuration folder under the common application data folder, with two fixed subfolders. The
 * second is the installation folder, one level above the running executable's folder. The editable
 * JSON files for settings, calibration, logging and projection parameters live in the
 * configuration folder. The installation folder holds the projection manager executable and the
 * shipped copies of the logging and projection JSON files, kept in Logging and Projection
 * subfolders under the same file names.
 */
using System.IO;
using System;

namespace FOCUSLE.Model
{
    public class AppConfig
    {
        private const string LoggingJsonFile = "parameter.json";
        private const string LoggingFolder = "Logging";
        private const string ProjectionJsonFile = "configuration.json";
        private const string ProjectionFolder = "Projection";

        // Config ファイル関係のパス
        public static string GetConfigurationFolderPath()
        {
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "VALVIRIA", "FOCUSLE"
            );
        }

        public static string GetConfigurationFilePath()
        {
            return Path.Combine(GetConfigurationFolderPath(), "settings.json");
        }

        public static string GetCalibrationFilePath()
        {
            return Path.Combine(GetConfigurationFolderPath(), "calibration.json");
        }

        // 投影のパス
        public static string ProjectionManagerExePath()
        {
            return Path.Combine(GetInstallationFolderPath(), "Projection\\ProjectorManager.exe");
        }

        // インストール関係のパス
        public static string GetInstallationFolderPath()
        {
            // BaseDirectory ends in a separator, so GetDirectoryName returns that same folder;
            // appending ..\ and normalising gives its parent, so <root>\bin\ becomes <root>\.
            return Path.GetFullPath(
                Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory), "..\\")
            );
        }

        public static string GetLoggingManagerJsonPath()
        {
            return Path.Combine(GetConfigurationFolderPath(), LoggingJsonFile);
        }

        public static string GetProjectionManagerJsonPath()
        {
            return Path.Combine(GetConfigurationFolderPath(), ProjectionJsonFile);
        }

        // 初期ファイルかどうか
        public static string GetLoggingManagerJsonInstallationPath()
        {
            return Path.Combine(GetInstallationFolderPath(), LoggingFolder, LoggingJsonFile);
        }

        public static string GetProjectionManagerJsonInstallationPath()
        {
            return Path.Combine(GetInstallationFolderPath(), ProjectionFolder, ProjectionJsonFile);
        }
    }
}
