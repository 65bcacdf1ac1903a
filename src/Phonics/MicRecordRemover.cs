using System.IO;
using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// Clears what an interrupted recording upload (LogMgr.CorSendMicRecord) leaves in
    /// persistentDataPath: the temp_mic_record folder and englishcastle_mic_record_*.zip files.
    /// The recordings under books/ are kept, since LogMgr uploads the newest of them.
    /// </summary>
    public static class MicRecordRemover
    {
        /// <summary>
        /// Runs first in App.Create, so it reads nothing from the managers.
        /// </summary>
        public static void RemoveCache()
        {
            string t_rootPath = Application.persistentDataPath;
            if (!Directory.Exists(t_rootPath))
            {
                return;
            }

            string t_tempPath = Path.Combine(t_rootPath, "temp_mic_record");
            if (Directory.Exists(t_tempPath))
            {
                Debug.Log("MicRecordRemover.RemoveCache.1  delete: " + t_tempPath);
                Directory.Delete(t_tempPath, true);
            }

            string[] arrZip = Directory.GetFiles(t_rootPath, "englishcastle_mic_record_*.zip");
            for (int i = 0; i < arrZip.Length; i++)
            {
                Debug.Log("MicRecordRemover.RemoveCache.2  delete: " + arrZip[i]);
                File.Delete(arrZip[i]);
            }
        }
    }
}
