/*
 * Reads and writes one model object as indented JSON at a fixed path using System.Text.Json. Load
 * and Save catch every exception, log the model type, the path and the message, and return a bool
 * instead of throwing.
 */
using System;
using System.IO;
using System.Text.Json;
using FOCUSLE.Util;

namespace FOCUSLE.Model
{
    public class ModelRepository<TModel> : IModelRepository<TModel> where TModel : new()
    {
        private readonly string FilePath;
        private readonly ILogger _logger;

        public ModelRepository(string file_path, ILogger logger)
        {
            FilePath = file_path;
            _logger = logger;
        }

        /// <summary>
        /// The model is passed by ref so a failed load can still give the caller a
        /// default-constructed instance, which is why TModel requires new().
        /// </summary>
        public bool Load(ref TModel model)
        {
            try
            {
                string json = File.ReadAllText(FilePath);
                model = JsonSerializer.Deserialize<TModel>(json);
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(typeof(TModel).FullName + "Repository.Load(" + FilePath + ")," + ex.Message);
                model = new TModel(); // デフォルト値を返す
                return false;
            }
        }

        public bool Save(TModel model)
        {
            try
            {
                var options = new JsonSerializerOptions { WriteIndented = true };
                string json = JsonSerializer.Serialize(model, options);
                // Creates the parent folder first so a first save into a missing directory
                // succeeds; CreateDirectory does nothing if the folder already exists.
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, json);
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(typeof(TModel).FullName + "Repository.Save(" + FilePath + ")," + ex.Message);
                return false;
            }
        }
    }
}
