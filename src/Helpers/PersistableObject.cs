using System;
using System.IO;
using System.Xml.Serialization;

namespace TotalControlLite.Helpers
{
    /// <summary>
    /// An object kept as an XML file.
    /// </summary>
    public abstract class PersistableObject
    {
        /// <summary>
        /// Returns null when the file is missing or cannot be read as a T.
        /// </summary>
        public static T Load<T>(string path) where T : PersistableObject
        {
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
