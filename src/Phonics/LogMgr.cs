/*
 * Unity's own log output is routed into an NLog file, and log files or recent microphone
 * recordings can be zipped and uploaded as multipart form posts. Create configures NLog and
 * subscribes to Application.logMessageReceived, so every Debug call, including those made by Log,
 * Warning and Error here, ends up in log.txt under the persistent data folder; Delete unsubscribes
 * and flushes. The two upload methods start coroutines on this MonoBehaviour, so it must be active
 * for them to run. Each builds a zip in the persistent data folder, reads it into memory, deletes
 * it, then posts the bytes.
 */
namespace Phonics
{
    using NLog;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.Networking;

    public sealed class LogMgr : MonoBehaviour
    {
        private const string LOG_URL = "https://websocket.logs.example/log/upload";
        /// <summary>
        /// Upper bound on how many of the newest .wav files CorSendMicRecord copies into its
        /// archive.
        /// </summary>
        private const int MAX_MIC_RECORD_SEND_COUNT = 10;

        public void Create()
        {
            // The file is reopened for each write and rolled into an archive once it passes 10 *
            // 1024 * 1024 = 10,485,760 bytes or a day passes. Archives get a date-plus-sequence
            // name, and at most ten are kept. The file sits in the log folder that CorSendLogFile
            // zips as a whole.
            var target = new NLog.Targets.FileTarget("log")
            {
                Layout = "${longdate}|${level}|${logger}|${message} ${exception:format=tostring}",
                FileName = Path.Combine(Application.persistentDataPath, "log", "log.txt"),
                KeepFileOpen = false,
                ConcurrentWrites = true,
                ArchiveDateFormat = "yyyy-MM-dd-hh.mm.ss",
                ArchiveNumbering = global::NLog.Targets.ArchiveNumberingMode.DateAndSequence,
                ArchiveAboveSize = 10 * 1024 * 1024,
                ArchiveEvery = global::NLog.Targets.FileArchivePeriod.Day,
                MaxArchiveFiles = 10
            };

            var config = new NLog.Config.LoggingConfiguration();
            // Assigning a new configuration drops any earlier NLog rules; every level goes to this
            // one file target.
            config.AddRuleForAllLevels(target);
            LogManager.Configuration = config;

            // Only messages logged after this subscription reach the file, and calling Create
            // twice would subscribe twice and write each message twice.
            Application.logMessageReceived += OnUnityLogMessageReceived;
        }

        public void Delete()
        {
            Application.logMessageReceived -= OnUnityLogMessageReceived;

            // Unsubscribing first stops new Unity messages arriving during shutdown, and Flush
            // before Shutdown gets buffered entries onto disk.
            LogManager.Flush();
            LogManager.Shutdown();
        }

        /// <summary>
        /// Goes through Debug rather than NLog, so the message shows in the Unity console and
        /// reaches the file by way of OnUnityLogMessageReceived.
        /// </summary>
        public void Log(string message)
        {
            Debug.Log(message);
        }

        public void Warning(string message)
        {
            Debug.LogWarning(message);
        }

        public void Error(string message)
        {
            Debug.LogError(message);
        }

        /// <summary>
        /// Produces two Unity log entries, the message as Error and then the exception as
        /// Exception, each written to the file with its own stack trace.
        /// </summary>
        public void Error(string message, Exception exception)
        {
            Debug.LogError(message);
            Debug.LogException(exception);
        }

        public void SendLogFile()
        {
            StartCoroutine(CorSendLogFile());
        }

        public void SendMicRecordFile()
        {
            StartCoroutine(CorSendMicRecord());
        }

        private static void _Log(LogLevel logLevel, string message)
        {
            _Log(logLevel, message, null);
        }

        /// <summary>
        /// Every file line comes from one logger named LogMgr, so the ${logger} field never varies;
        /// calls from OnUnityLogMessageReceived pass a null exception.
        /// </summary>
        private static void _Log(LogLevel logLevel, string message, Exception exception)
        {
            LogManager.GetLogger("LogMgr").Log(logLevel, exception, message);
        }

        /// <summary>
        /// Writes the message, a newline and Unity's stack trace at a level picked from the
        /// LogType: Warning becomes Warn; Error, Assert and Exception become Error; Log and
        /// anything else become Info.
        /// </summary>
        private void OnUnityLogMessageReceived(string condition, string stackTrace, LogType logType)
        {
            switch (logType)
            {
                case LogType.Log:
                    _Log(LogLevel.Info, condition + "\n" + stackTrace);
                    break;

                case LogType.Warning:
                    _Log(LogLevel.Warn, condition + "\n" + stackTrace);
                    break;

                case LogType.Error:
                case LogType.Assert:
                case LogType.Exception:
                    {
                        if (logType == LogType.Error)
                        {
                            // These two exact Error messages are written once at Warn and the
                            // return skips the Error write below; string.Equals needs a full
                            // match, so any extra text keeps them at Error.
                            if (string.Equals(condition, "Could not start graph") ||
                                string.Equals(condition, "Could not pause pControl"))
                            {
                                _Log(LogLevel.Warn, condition + "\n" + stackTrace);
                                return;
                            }
                        }

                        _Log(LogLevel.Error, condition + "\n" + stackTrace);
                        break;
                    }
                default:
                    _Log(LogLevel.Info, condition + "\n" + stackTrace);
                    break;
            }
        }

        private IEnumerator CorSendLogFile()
        {
            string logRootPath = Path.Combine(Application.persistentDataPath, "log");
            // Month, day, hour, minute and second are padded to two digits, so month 3 and second
            // 5 appear as 03 and 05. Each DateTime.Now reads the clock again, so a tick between
            // reads can mix two times.
            string zipFileName = $"englishcastle_log_{App.Inst.dataMgr.userInfo.userId}_{DateTime.Now.Year}_{DateTime.Now.Month.ToString("00")}_{DateTime.Now.Day.ToString("00")}_{DateTime.Now.Hour.ToString("00")}_{DateTime.Now.Minute.ToString("00")}_{DateTime.Now.Second.ToString("00")}.zip";
            string path = Path.Combine(Application.persistentDataPath, zipFileName);
            var result = lzip.compressDir(logRootPath, 9, path);
            // compressDir reports success as 1; any other value ends the coroutine before anything
            // is read or sent.
            if (result != 1)
            {
                Debug.LogError($"failed to compress log files. fileName: {path}");
                yield break;
            }

            byte[] fileData = null;
            try
            {
                fileData = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                // A failed read still removes the zip before quitting.
                File.Delete(path);
                Debug.LogError($"failed to read file. fileName: {zipFileName}");
                yield break;
            }

            // The zip is gone once its bytes are in memory, so the upload works only from fileData
            // and a failed post leaves no file behind.
            File.Delete(path);

            Uri fileUri = new Uri(LOG_URL);
            
            // A single form field named files carries the zip with a null content type.
            List<IMultipartFormSection> formData = new List<IMultipartFormSection>() { new MultipartFormFileSection("files", fileData, zipFileName, null) };

            using (UnityWebRequest www = UnityWebRequest.Post(fileUri, formData))
            {                
                var operation = www.SendWebRequest();
                // Waits frame by frame until the request finishes; the using block disposes the
                // request after its result is checked.
                yield return new WaitUntil(() => operation.isDone);

                if (www.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogError($"failed to upload error of url: {fileUri}, error message: {www.result.ToString()}");
                }
            }
        }

        /// <summary>
        /// Copies up to ten of the newest .wav files under the books folder into a temporary
        /// folder, zips that folder and uploads the zip, deleting the folder after compression and
        /// the zip after reading.
        /// </summary>
        private IEnumerator CorSendMicRecord()
        {
            string tempMircRecordPath = Path.Combine(Application.persistentDataPath, "temp_mic_record");
            try
            {
                string rootPath = Path.Combine(Application.persistentDataPath, "books");
                // AllDirectories searches every subfolder; if the books folder is missing GetFiles
                // throws, and the catch below turns that into a logged error.
                var recordFilePaths = new DirectoryInfo(rootPath).GetFiles("*.wav", SearchOption.AllDirectories).ToList();

                // 파일이 없으면 종료
                if (recordFilePaths.Count == 0) yield break;

                // 시간 순으로 정렬
                recordFilePaths.Sort((_x, _y) => -_x.LastWriteTime.CompareTo(_y.LastWriteTime));

                // 작업 폴더 생성
                if (!File.Exists(tempMircRecordPath))
                {
                    Directory.CreateDirectory(tempMircRecordPath);
                }

                // 파일 개수만큼 반복하며 파일 복사
                for (int i = 0; i < MAX_MIC_RECORD_SEND_COUNT && i < recordFilePaths.Count; ++i)
                {
                    // Files are flattened into one folder by name and copied with overwrite on, so
                    // two recordings with the same name in different subfolders leave one copy and
                    // fewer than ten files may be zipped.
                    string destPath = Path.Combine(tempMircRecordPath, recordFilePaths[i].Name);
                    File.Copy(recordFilePaths[i].FullName, destPath, true);
                }
            }
            catch (Exception e)
            {
                if (Directory.Exists(tempMircRecordPath))
                {
                    // Removes any partly filled temporary folder before quitting.
                    Directory.Delete(tempMircRecordPath, true);
                }
                Debug.LogError($"failed to compress mic record files. exception: {e.Message}");
                yield break;
            }

            string zipFileName = $"englishcastle_mic_record_{App.Inst.dataMgr.userInfo.userId}_{DateTime.Now.Year}_{DateTime.Now.Month.ToString("00")}_{DateTime.Now.Day.ToString("00")}_{DateTime.Now.Hour.ToString("00")}_{DateTime.Now.Minute.ToString("00")}_{DateTime.Now.Second.ToString("00")}.zip";
            string path = Path.Combine(Application.persistentDataPath, zipFileName);
            var result = lzip.compressDir(tempMircRecordPath, 9, path);
            if (result != 1)
            {
                Directory.Delete(tempMircRecordPath, true);
                Debug.LogError($"failed to compress mic record files. fileName: {path}");
                yield break;
            }

            // The temporary folder is deleted on both the failure and the success path right after
            // compression.
            Directory.Delete(tempMircRecordPath, true);

            byte[] fileData = null;
            try
            {
                fileData = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                File.Delete(path);
                Debug.LogError($"failed to read file. fileName: {path}");
                yield break;
            }

            File.Delete(path);

            // Mic archives use the same endpoint and form field as log archives; only the file
            // name prefix tells them apart.
            Uri fileUri = new Uri(LOG_URL);

            List<IMultipartFormSection> formData = new List<IMultipartFormSection>() { new MultipartFormFileSection("files", fileData, zipFileName, null) };

            using (UnityWebRequest www = UnityWebRequest.Post(fileUri, formData))
            {
                var operation = www.SendWebRequest();
                yield return new WaitUntil(() => operation.isDone);

                if (www.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogError($"failed to upload error of url: {fileUri}, error message: {www.result.ToString()}");
                }
            }
        }
    }
}
