using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Phonics.Tests
{
    /// <summary>
    /// Runs the program through its start (player/) with typed commands, as a user would, in a
    /// data folder of its own; returns what it printed.
    /// </summary>
    public static class PlayerRun
    {
        /// <summary>From the start to the lobby, with any ID and password.</summary>
        public const string Login = "wait 3\ntype Id student01\ntype Pwd 1234\nclick loginBtn\nwait 5\n";
        /// <summary>From the start to book 10001's unit list.</summary>
        public const string OpenBook = Login + "click 10001\nwait 5\n";

        /// <summary>The game's log (LogMgr's log.txt) of a run in that data folder.</summary>
        public static string GameLog(string s_dataPath)
        {
            return File.ReadAllText(Path.Combine(s_dataPath, "log", "log.txt"));
        }

        public static string NewDataPath(string s_nameEnd = "")
        {
            string t_path = Path.Combine(Path.GetTempPath(), "phonics-test-" + Guid.NewGuid().ToString("N") + s_nameEnd);
            Directory.CreateDirectory(t_path);
            return t_path;
        }

        /// <summary>A copy of the program's folder whose bundled files a test may change.</summary>
        public static string CopyOfProgram(string s_nameEnd = "")
        {
            string t_dir = NewDataPath(s_nameEnd);
            foreach (string t_file in Directory.GetFiles(AppContext.BaseDirectory, "*", SearchOption.AllDirectories))
            {
                string t_to = Path.Combine(t_dir, Path.GetRelativePath(AppContext.BaseDirectory, t_file));
                Directory.CreateDirectory(Path.GetDirectoryName(t_to));
                File.Copy(t_file, t_to);
            }
            return t_dir;
        }

        /// <summary>Without a data folder, the run has one of its own, deleted after it.</summary>
        public static string Run(string s_commands, string s_dataPath = null, string s_programDir = null)
        {
            string t_dir = s_programDir ?? AppContext.BaseDirectory;
            var t_info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(t_dir, "Player.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = t_dir,
            };
            string t_data = s_dataPath ?? NewDataPath();
            t_info.Environment["PHONICS_DATA_PATH"] = t_data;
            using (var t_proc = Process.Start(t_info))
            {
                var t_err = t_proc.StandardError.ReadToEndAsync();
                t_proc.StandardInput.Write(s_commands.Replace("\r", "") + "\nquit\n");
                t_proc.StandardInput.Close();
                string t_out = t_proc.StandardOutput.ReadToEnd();
                if (!t_proc.WaitForExit(120000))
                    t_proc.Kill();
                if (s_dataPath == null)
                    Directory.Delete(t_data, true);
                return t_out + t_err.Result;
            }
        }
    }

    /// <summary>A test that runs the program: the folders it makes are deleted when it ends.</summary>
    public abstract class PlayerTest : IDisposable
    {
        readonly List<string> arrMade = new List<string>();

        protected string NewDataPath() { return Made(PlayerRun.NewDataPath()); }

        protected string CopyOfProgram(string s_nameEnd = "") { return Made(PlayerRun.CopyOfProgram(s_nameEnd)); }

        string Made(string s_dir)
        {
            arrMade.Add(s_dir);
            return s_dir;
        }

        public void Dispose()
        {
            foreach (string t_dir in arrMade) Directory.Delete(t_dir, true);
        }
    }
}
