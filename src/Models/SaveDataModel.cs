/*
 * Reads and writes one object of type T as XML with XmlSerializer. Load turns any failure, such as
 * a missing or malformed file, into default(T), while Save replaces the file and lets its
 * exceptions reach the caller.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace DocSort.Models
{
    class SaveDataModel<T>
    {
        public T Load(string path)
        {
            try
            {
                XmlSerializer formatter = new XmlSerializer(typeof(T));
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
                    return (T)formatter.Deserialize(fs);
            }
            catch (Exception)
            {
                return default(T);
            }
            
        }

        public void Save(in T Data, string path)
        {
            XmlSerializer formatter = new XmlSerializer(typeof(T));

            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
                formatter.Serialize(fs, Data);
        }
    }
}
