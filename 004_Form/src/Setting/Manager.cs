/*
 * Keeps one process-wide Configuration behind a lock and moves it to and from a JSON file. Get and
 * Set exchange clones, so no caller holds the stored object. The public FileRead and FileWrite
 * build the path from SettingHelper's folder plus the file name, log it through the Transfer
 * singleton, and pass it to the private overloads, which wrap the data in Tool.Package for
 * DataContractJsonSerializer. Reading replaces the stored configuration only after a successful
 * parse.
 */
using System;

namespace Setting
{
    public partial class Manager : Singleton.Template<Manager>, IDisposable
    {
        /// <summary>
        /// Starting from a default Configuration lets GetConfiguration work before any file is
        /// read.
        /// </summary>
        public Manager() {
            _configuration = new Configuration();
        }

        public void Dispose()
        {

        }

        public Configuration GetConfiguration()
        {
            Configuration origin = new Configuration();

            lock (_async_configuration)
            {
                origin = _configuration.Clone();
            }

            return origin;
        }

        public void SetConfiguration(Configuration origin)
        {
            lock (_async_configuration)
            {
                // Cloning on the way in keeps later changes the caller makes to origin out of the
                // stored copy; origin must not be null.
                _configuration = origin.Clone();
            }
        }

        // -----------------------------------------------------------------------------------
        // JSON
        // -----------------------------------------------------------------------------------

        private void FileRead(string path)
        {
            if (string.IsNullOrEmpty(path))
                throw new Exception("Path not set");

            // A missing file throws before anything is opened, leaving the current configuration
            // in place.
            if (System.IO.File.Exists(path) == false)
                throw new Exception("No file (" + path + ")");

            using (var stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                var serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(Tool.Package<Configuration>));

                lock (_async_configuration)
                {
                    // ReadObject runs Configuration's OnDeserialized, which fills missing parts
                    // with defaults; if parsing throws, the field keeps its old value.
                    _configuration = ((Tool.Package<Configuration>)serializer.ReadObject(stream)).Data.Clone();
                }
            }
        }

        public void FileRead()
        {
            var target = SettingHelper.GetConfigurationFileFolder() + FileName;

            Singleton.Template<Transfer.Manager>.Instance.Output(Transfer.Logging.Level.Information, "Read configuration.json: " + target);
            FileRead(target);
        }

        private void FileWrite(string path)
        {
            if (string.IsNullOrEmpty(path))
                throw new Exception("Path not set");

            // CreateDirectory creates any missing folders and does nothing when the folder already
            // exists.
            _ = System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            // FileMode.Create creates the file or truncates an existing one.
            using (var stream = new System.IO.FileStream(path, System.IO.FileMode.Create))
            {
                var serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(Tool.Package<Configuration>));
                var package = new Tool.Package<Configuration>();

                // The clone and the write both happen while the lock is held.
                lock (_async_configuration)
                {
                    package.Data = _configuration.Clone();
                    serializer.WriteObject(stream, package);
                }
            }
        }

        public void FileWrite()
        {
            var target = SettingHelper.GetConfigurationFileFolder() + FileName;

            Singleton.Template<Transfer.Manager>.Instance.Output(Transfer.Logging.Level.Information, "Write configuration.json: " + target);
            FileWrite(target);
        }
    }
}
