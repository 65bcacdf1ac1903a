/*
 * Saves downloaded or generated data to local files and reads them back. Every write overload,
 * whether it takes a download, a string or raw bytes, ends in WriteFileFromBytes with a directory
 * and a file name. That method creates the directory, then joins the two strings directly, so the
 * directory must end with a separator. Full-path overloads split at the last '/' first; the others
 * add an extension when one is given.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using RestSharp;


namespace Util
{
    public class CstmFileUtil 
    {



		public static int MINIMUM_FILE_SIZE         =   1500;


		/// <summary>
		/// Yielding the WWW suspends the coroutine until the request finishes; on an error it logs
		/// and stops without writing anything.
		/// </summary>
		public static IEnumerator FileDownload (string _urlPath, string _savePath, string _name, string _form = "")
		{
			string t_downloadUrlPath = _urlPath;
			WWW www_Dnl = new WWW (t_downloadUrlPath);
			yield return www_Dnl;

			if (!string.IsNullOrEmpty(www_Dnl.error))
			{
				Debug.LogError("CstmFileUtil.FileDownload error: " + www_Dnl.error);
				yield break;
			}

			WriteFileFromBytes (_savePath, _name, _form, www_Dnl.bytes);
		}
        public static void FileDownload(string _savePath, string _name, string _form, WWW _www)
        {
            WriteFileFromBytes(_savePath, _name, _form, _www.bytes);
        }

        public static void FileDownload(string _saveFullPath, WWW _www)
        {
            // Splits at the last '/' and keeps the slash in the directory part: "a/b/c.png" gives
            // "a/b/" and "c.png". With no slash the index is -1, so the directory is empty and the
            // whole string becomes the name.
            int t_lstSlashPos       =   _saveFullPath.LastIndexOf("/");
            string t_savePath       =   _saveFullPath.Substring(0, t_lstSlashPos + 1);
            string t_saveFileNm     =   _saveFullPath.Substring(t_lstSlashPos + 1, _saveFullPath.Length - (t_lstSlashPos + 1));

            WriteFileFromBytes(t_savePath, t_saveFileNm, _www.bytes);
        }
        public static void FileDownload(string _saveFullPath, UnityEngine.Networking.UnityWebRequest _www)
        {
            int t_lstSlashPos = _saveFullPath.LastIndexOf("/");
            string t_savePath = _saveFullPath.Substring(0, t_lstSlashPos + 1);
            string t_saveFileNm = _saveFullPath.Substring(t_lstSlashPos + 1, _saveFullPath.Length - (t_lstSlashPos + 1));

            WriteFileFromBytes(t_savePath, t_saveFileNm, _www.downloadHandler.data);
        }

        /** 문자열로 부터 파일 쓰기 */
        public static void WriteFileFromString(string _savePath, string _name, string _form, string _data)
		{
			byte[] _source = Encoding.UTF8.GetBytes(_data);
			// An empty extension uses the name as is, with no trailing dot.
			if(_form != "")
				WriteFileFromBytes(_savePath, _name + "." + _form, _source);
			else
				WriteFileFromBytes(_savePath, _name, _source);
		}
        /** 문자열로 부터 파일 쓰기 */
        public static void WriteFileFromString(string _saveFullPath, string _name, string _data)
        {
            byte[] _source = Encoding.UTF8.GetBytes(_data);
            WriteFileFromBytes(_saveFullPath, _name, _source);
        }

        /** byte 배열로 부터 파일 쓰기(확장자 포함) */
        public static void WriteFileFromBytes(string s_fullPath, string _name, string _form, byte[] _bytes)
		{
			if(_form != "")
				WriteFileFromBytes(s_fullPath, _name + "." + _form, _bytes);
			else
				WriteFileFromBytes(s_fullPath, _name, _bytes);
		}

        /** byte 배열로 부터 파일 쓰기 */
        public static void WriteFileFromBytes(string s_fullPath, string s_fileNm, byte[] s_bytes)
        {
			try
			{
				// Creates the directory and any missing parents before opening the file, so a
				// write to a new path does not fail.
				CreateLocalDirectory(s_fullPath);

				int t_resSz                         =   s_bytes.Length;
				// FileMode.Create replaces an existing file and truncates it to the new data.
				FileStream fs                       =   new FileStream(s_fullPath + s_fileNm, FileMode.Create, FileAccess.Write);
				fs.Write(s_bytes, 0, t_resSz );
				fs.Close();
			} 
			catch( System.Exception _exception ) 
			{
				string.Concat("패치 할 파일들이 없습니다. : ", s_fullPath) ;
				// The exception is logged, not rethrown, so callers get no sign that the write
				// failed.
				Debug.LogException(_exception);
			}
        }
        /** 파일 내부에서 파일 가져오기 */
        public static byte[] ReadFileFromExternal(string s_fullPath, string s_fileNm)
        {
            // Caps the buffer at 100,000,000 bytes; a larger file is read only up to that size.
            long t_growthSz                         =   100000000;//100메가
            // Returns null when the file does not exist, which callers must check.
            if (IsExist(s_fullPath + s_fileNm))
            {
                FileStream fs                       =   File.OpenRead(s_fullPath + s_fileNm);
                int t_fileSz                        =   (int)System.Math.Min(fs.Length, t_growthSz);
                byte[] bytes                        =   new byte[t_fileSz];
                int t_resSize                       =   fs.Read(bytes, 0, t_fileSz);
                Debug.Log("CstmFileUtil.ReadFileFromExternal.2.0  t_resSize: " + t_resSize.ToString() + "  fs.Length: " + fs.Length.ToString() + "  t_fileSz: " + t_fileSz.ToString());
                fs.Close();
                return bytes;
            }
            return null;
        }

        /** 로컬에 폴더 생성 */
        public static void CreateLocalDirectory(string t_fullPath)
        {
            if (!Directory.Exists(t_fullPath))
            {
                Debug.Log("CstmFileUtil.CreateLocalDirectory.0   t_fullPath: " + t_fullPath);
                Directory.CreateDirectory(t_fullPath);
            }
        }

        /** 폴더 체크 */
        public static bool IsExistDirectory(string s_fullPath)
        {
            return Directory.Exists(s_fullPath);
        }
        /** 파일 체크(확장자 포함) */
        public static bool IsExist(string _path, string _name, string _form)
		{
			// A dot is always inserted, so an empty extension checks for a name that ends in '.'.
			return IsExist(_path + _name + "." + _form);
		}
        /** 파일 체크(확장자 포함) */
        public static bool IsExist(string s_fullPathName)
        {
            return File.Exists(s_fullPathName);
        }
    }
}
