/*
 * Loads key/value text pairs from a JSON file under Unity's streaming assets folder and answers
 * lookups from them, falling back to the key itself. Both methods take the same lock, so a lookup
 * never sees the table half rebuilt.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;

using Transfer;

namespace Localization
{
    public class Manager : Singleton.Template<Manager>
    {
        [Serializable]
        public class Item
        {
            public string key;
            public string value;
        }
        [Serializable]
        public class Data
        {
            public Item[] items;
        }

        private readonly object _asyncText = new object();
        private Dictionary<string, string> _texts = new Dictionary<string, string>();

        /// <summary>
        /// A missing file leaves the current table untouched. Once the file parses, the table is
        /// cleared and refilled. A duplicate key makes Add throw, leaving only the items before it.
        /// Errors are logged, not rethrown.
        /// </summary>
        public void FileRead(string name)
        {
            lock (_asyncText) {
                try {
                    string path = Path.Combine(Application.streamingAssetsPath, name);
                    if (File.Exists(path)) {
                        var data = JsonUtility.FromJson<Data>(File.ReadAllText(path));
                        _texts.Clear();
                        foreach (Item item in data.items) {        
                            _texts.Add(item.key, item.value);
                        }
                    }                
                } catch (Exception exception) {
                    Transfer.Manager manager = Transfer.Manager.Instance;
                    Transfer.Logging.Level type = Transfer.Logging.Level.Error;
                    string message = "Localization::Manager::Load()," + exception.Message;
                    manager.Output(type, message);
                }         
            }
        }
        /// <summary>
        /// An unknown key comes back unchanged: with no entry for "ErrorConverter", the result is
        /// "ErrorConverter".
        /// </summary>
        public string Acquisition(string key)
        {
            string result = "";
            lock (_asyncText) {
                if (_texts.ContainsKey(key)) {
                    result = _texts[key];
                } else {
                    result = key;
                }
            }
            return result;
        }
    }
}
