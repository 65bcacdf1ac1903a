using System.IO;
using System.IO.Compression;
using UnityEngine;

namespace Util
{
    public static class ZipManager
    {
        /// <summary>
        /// Extracts every entry of the zip into s_outDir (created when missing), overwriting files
        /// of the same name. System.IO.Compression reads no encrypted zips, so s_password is
        /// not used. With s_isDeleteZip the zip file is deleted afterwards.
        /// </summary>
        public static void UnZipFiles(string s_zipPath, string s_outDir, string s_password, bool s_isDeleteZip)
        {
            Debug.Log("ZipManager.UnZipFiles.0  s_zipPath: " + s_zipPath + "  s_outDir: " + s_outDir);
            Directory.CreateDirectory(s_outDir);
            ZipFile.ExtractToDirectory(s_zipPath, s_outDir, true);

            if (s_isDeleteZip)
            {
                File.Delete(s_zipPath);
            }
        }
    }
}
